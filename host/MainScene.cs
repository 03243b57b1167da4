// The "Main" scene's parts that a scene file would hold and the generic filling can't make.
namespace Host
{
    public static class MainScene
    {
        public static void Configure(UnityEngine.SceneSpec spec)
        {
        }
    }
}
