/*
 * Declares a feature initialisation step that consists of a single Init call.
 */
using FenbeVex.IoC.MCVS;

namespace FenbeVex.GameLifecycle
{
    public interface IFeatureInitialization
    {
        void Init();
    }
}
