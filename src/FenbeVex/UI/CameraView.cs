using UnityEngine;

namespace FenbeVex.UI
{
    /**
     * Used as project's main camera parent with action implementation of UpdateXPosition
     */
    public class CameraView : NotificatorGameObject
    {

        private Vector3 newPos;

        private void InitPos()
        {
            newPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);//new pos workaround
        }

        public Vector3 Position
        {
            get { return transform.position; }
            // This also refreshes the cached newPos, so the next UpdateXPosition keeps the y
            // and z set here.
            set { transform.position = value; newPos = value; }
        }

        public virtual void UpdateXPosition(float value)
        {
            // Vector3.zero marks "not yet read". y and z are captured on the first call only.
            if (newPos == Vector3.zero)
            {
                InitPos();
            }
            newPos.x = value;
            transform.position = newPos;
        }
    }
}
