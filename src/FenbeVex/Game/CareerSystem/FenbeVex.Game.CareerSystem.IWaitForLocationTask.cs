using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.Patterns;
using System;

namespace FenbeVex.Game.CareerSystem
{
    /// <summary>
    /// Completes when the player reaches LocationConfig.
    /// </summary>
    public interface IWaitForLocationTask : IDisposable, ISimpleTask, Injectable
    {
        /// <summary>
        /// Location required for the mission
        /// </summary>
        /// <value>The location config.</value>
        LocationConfig LocationConfig { set; }
        /// <summary>
        /// Raised when the player leaves before finishing.
        /// </summary>
        event Action OnLocationLeaved;
    }
}
