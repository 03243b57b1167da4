// Stand-in for the SI.Components utility library: the array Count() that LocalDataWrapper calls without System.Linq.
namespace SI.Components
{
    public static class ArrayExtensions
    {
        /// <summary>The number of elements; on T[] it is picked over System.Linq's Count where both are imported.</summary>
        public static int Count<T>(this T[] array)
        {
            return array.Length;
        }
    }
}
