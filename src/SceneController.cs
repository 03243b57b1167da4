/*
 * Empty base that ties Singleton<T> to each deriving scene controller's own type.
 */
using UnityEngine;

public class SceneController<T> : Singleton<T> where T : SceneController<T>
{
}
