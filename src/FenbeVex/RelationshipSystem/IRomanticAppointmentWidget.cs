/*
 * Declares an appointment widget holding its config and value object, with an animated destroy.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace FenbeVex.RelationshipSystem
{
    public interface IRomanticAppointmentWidget : IUIView, IMonoBehaviour
    {
        RomanticAppointmentConfig config { get; set; }
        RomanticAppointmentVO vo { get; set; }

        void DestroyAnimated();
    }

}
