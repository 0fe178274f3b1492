/*
 * Empty View subclass that serves as the shared base type of the FTUE particle views.
 */
using FenbeVex.IoC.MCVS;

namespace Hollywood.Views.FTUE
{
    public class ParticlesView : View
    {
    }
}
