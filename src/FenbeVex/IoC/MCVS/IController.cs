namespace FenbeVex.IoC.MCVS
{
    /// <summary>
    /// Marks a controller.
    /// </summary>
    public interface IController
    {
    }
}
