/*
 * Builds the MigrationManager from every IMigrationTask implementation found by reflection. Each
 * task is injected before the manager is constructed, and the manager itself afterwards, so the
 * tasks' fields and the manager's stateHelper are filled before any Migrate call.
 */
using FenbeVex.Core.Utilities;
using FenbeVex.IoC;
using UnityEngine;

namespace FenbeVex.Core.Migration
{
    public class MigrationManagerFactory : IMigrationManagerFactory, Injectable
    {
        [Inject] private IContainer container;

        public IMigrationManager Create()
        {
            var tasks = ReflectionUtility.InstantiateAll<IMigrationTask>();
            foreach (var task in tasks)
            {
                container.Inject(task);
            }
            {
                var migrationManager = new MigrationManager(tasks);
                container.Inject(migrationManager);
                return migrationManager;
            }
        }
    }
}
