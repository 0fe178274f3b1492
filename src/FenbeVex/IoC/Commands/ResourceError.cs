using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.IoC.Commands
{
    /// <summary>
    /// A command can't run for want of a resource; amount is the shortfall.
    /// </summary>
    public class ResourceError : CommandError
    {
        public readonly GameResourceConfig targetResource;
        public readonly int amount;

        public ResourceError(GameResourceConfig targetResource, int amount, string message = "") : base(message)
        {
            this.targetResource = targetResource;
            this.amount = amount;
        }
    }
}
