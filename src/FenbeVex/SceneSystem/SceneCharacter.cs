
/*
 * Scene object whose scene-mode changes skip the base handler while the write-only IsObject flag
 * is set, and reach it otherwise.
 */
namespace FenbeVex.SceneSystem
{
    public class SceneCharacter : NormalSceneObjects
    {
        private bool isObject = false;

        public bool IsObject
        {
            set
            {
                this.isObject = value;
            }
        }

        protected override void HandlerOnSceneModeChanged(SceneMode sceneMode)
        {
            if(!isObject)
                base.HandlerOnSceneModeChanged(sceneMode);
        }

    }
}
