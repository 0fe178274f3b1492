namespace FenbeVex.IoC.MCVS
{
    /// <summary>
    /// Marks a model.
    /// </summary>
    public interface IModel
    {
    }
}
