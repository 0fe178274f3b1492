/*
 * Moves this object along x only, keeping the y and z captured from the transform the first time
 * that is needed.
 */
using UnityEngine;

namespace FenbeVex.UI
{
    public class CameraStartView : NotificatorGameObject
    {
        private Vector3 newPos;

        private void InitPos()
        {
            newPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);//new pos workaround
        }

        public virtual void UpdateXPosition(float value)
        {
            // Vector3.zero means "not yet captured", so the position is read from the transform
            // before x is replaced.
            if (newPos == Vector3.zero)
            {
                InitPos();
            }
            newPos.x = value;
            transform.position = newPos;
        }
    }
}
