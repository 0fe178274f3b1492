/*
 * Binds a finite-progress model to its pin view. Init must run first: it sets the title, hooks
 * view destruction and model progress, shows the pin closed and fills in the amount and slider. A
 * click on the closed pin opens it, and each click on the open pin asks the model to progress,
 * whose OnProgress event refreshes the view.
 */
using System;

namespace FenbeVex.Game.DynamicPins.FinitePin
{
    public class SimpleFinitePinController : IPinController
    {
        private const string OpenedState = "OpenedRight";
        private const string ClosedState = "Closed";

        private ISimpleFinitePinView view;
        private ISimpleFinitePinModel model;
        private bool isOpen;

        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
            set
            {
                isOpen = value;

                view.PlayAnimation(value ? OpenedState : ClosedState);

                // Removing before adding keeps exactly one click handler attached however often
                // IsOpen is set. Removing a handler that is not attached does nothing.
                if (value)
                {
                    view.OnClick -= OnClosedClickHandler;
                    view.OnClick += OnOpenedClickHandler;
                }
                else
                {
                    view.OnClick -= OnOpenedClickHandler;
                    view.OnClick += OnClosedClickHandler;
                }
            }
        }

        public void Init(ISimpleFinitePinView view, ISimpleFinitePinModel model)
        {
            this.view = view;
            this.model = model;

            view.Title = model.Title;

            view.OnViewDestroy += OnPinViewDestroyHandler;

            model.OnProgress += UpdateProgress;

            IsOpen = false;

            UpdateProgress();
        }

        private void UpdateProgress()
        {
            // With Total 10 and Progress 4, the view shows 6 remaining and a slider at 0.4. If
            // Total is 0, the float division yields NaN or infinity rather than throwing.
            view.Amount = model.Total - model.Progress;
            view.Progress = (float)model.Progress / model.Total;
        }

        private void OnClosedClickHandler()
        {
            IsOpen = true;
        }

        private void OnOpenedClickHandler()
        {
            model.TryProgress();
        }

        private void OnPinViewDestroyHandler(IDynamicPinView pinView)
        {
            model.OnProgress -= UpdateProgress;
        }
    }
}
