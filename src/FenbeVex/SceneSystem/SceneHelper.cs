/*
 * Internal class with only an empty constructor and no state.
 */
namespace FenbeVex.SceneSystem
{
    class SceneHelper
    {
        public SceneHelper()
        {
        }
    }
}
