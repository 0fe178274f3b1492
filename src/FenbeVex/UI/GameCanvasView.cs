/*
 * Declares no members of its own and behaves exactly like View.
 */
using FenbeVex.IoC.MCVS;
namespace FenbeVex.UI
{
    public class GameCanvasView : View
    {
    }
}
