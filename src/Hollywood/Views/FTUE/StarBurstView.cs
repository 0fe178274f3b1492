/*
 * Empty View subclass that adds no members and inherits everything from View.
 */
using FenbeVex.IoC.MCVS;

namespace Hollywood.Views.FTUE
{
    public class StarBurstView : View
    {
    }
}
