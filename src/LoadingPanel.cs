/*
 * Panel subclass with no members of its own; it relies entirely on Panel's behaviour.
 */
using UnityEngine;

public class LoadingPanel : Panel
{
}
