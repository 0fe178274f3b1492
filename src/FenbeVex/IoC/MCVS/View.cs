using System;
using UnityEngine;

namespace FenbeVex.IoC.MCVS
{
    /// <summary>
    /// Base of the game's views: Init injects the view, sets up its widgets (UpdateWidgets) and marks it inited;
    /// OnDestroy raises OnDestroyed. EditorUpdateWidgets is the editor's refresh and is not called at run time.
    /// </summary>
    public class View : MonoBehaviour, Injectable, IView, FenbeVex.Utilities.IMonoBehaviour
    {
        public event Action<View> OnDestroyed;

        public bool Inited { get; private set; }

        public bool Destroyed { get; private set; }

        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public virtual bool Active
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public virtual void Init()
        {
            this.InjectMono();
            UpdateWidgets();
            Inited = true;
        }

        public virtual void UpdateWidgets()
        {
        }

        public virtual void EditorUpdateWidgets()
        {
        }

        protected virtual void OnDestroy()
        {
            Destroyed = true;
            if (OnDestroyed != null)
            {
                OnDestroyed(this);
            }
        }
    }
}
