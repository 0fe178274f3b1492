using ParadoxNotion;
using ParadoxNotion.Serialization;

namespace NodeCanvas.Framework
{
    ///Required interface to handle node sub-parameters
    public interface ISubParametersContainer
    {
        ///Get all sub parameters
        BBParameter[] GetSubParameters();
    }
}
