/*
 * Keeps the attached game object active only while the scene mode is Normal, and inactive in every
 * other mode.
 */
namespace FenbeVex.SceneSystem
{
    public class NormalSceneObjects : BaseSceneObject
    {
        protected override void HandlerOnSceneModeChanged(SceneMode sceneMode)
        {
            gameObject.SetActive(sceneMode == SceneMode.Normal);
        }
    }
}
