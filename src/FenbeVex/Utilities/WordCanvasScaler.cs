/*
 * When enabled, aligns this canvas with the game canvas, which it finds through the container or
 * by the name "GameCanvas". It copies the game canvas's x scale into a CanvasScaler and renders in
 * screen-space camera mode with the main camera. At the end of that frame it switches to world
 * space. If no game canvas is found, nothing changes.
 */
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using UnityEngine.UI;
using System.Collections;
using FenbeVex.Utilities;
using FenbeVex.UI;

namespace FenbeVex.Utilities
{
	public class WordCanvasScaler : View
	{
        Canvas canvas;

        void OnEnable()
        {
            GameCanvasView gameCanvasView = this.Resolve<GameCanvasView>();

            GameObject gameCanvasGO = null;
            if (gameCanvasView != null)
                gameCanvasGO = gameCanvasView.gameObject;

            if (gameCanvasGO == null)
                gameCanvasGO = GameObject.Find("GameCanvas");

            if (gameCanvasGO != null)
            {
                canvas = GetComponent<Canvas>();
                canvas.worldCamera = Camera.main;
                canvas.renderMode = RenderMode.ScreenSpaceCamera;

                CanvasScaler cs = GetComponent<CanvasScaler>();
                if (cs == null)
                    cs = gameObject.AddComponent<CanvasScaler>();

                cs.scaleFactor = gameCanvasGO.GetComponent<RectTransform>().localScale.x;

                StartCoroutine(SetCanvasWithDelay());
            }
        }

        IEnumerator SetCanvasWithDelay()
        {
            yield return new WaitForEndOfFrame();
            canvas.renderMode = RenderMode.WorldSpace;
        }
	}
}
