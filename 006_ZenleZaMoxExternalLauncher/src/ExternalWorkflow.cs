/*
 * Builds the launch message for an external tool after checking that the product database, the
 * distribution database and the local deployment are all present and complete, without upgrading
 * anything. The product name is checked and normalized, and then the deployment manifest is read
 * from the product database. The distribution connection string is taken from the product one by
 * replacing only the catalog. The package sources are then ordered, and the deployment directory
 * and contents are checked against the manifest. Each failed check throws
 * ExternalWorkflowException with the product name, and on success the two databases' connection
 * settings are copied into the message.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using ZenleZa.Mox.ExternalLauncher.Tools.Logging;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// Provides external tools support methods.
    /// </summary>
    public static class ExternalWorkflow
    {
        /// <summary>
        /// Gets launch message for SCM, BSS, etc.
        /// </summary>
        /// <param name="productName">Product identifier.</param>
        /// <param name="connectionString">Database connection string.</param>
        /// <returns>Launch message.</returns>
        public static ExternalLaunchMessage GetLaunchMessage(string productName, string connectionString)
            => GetLaunchMessage(productName, connectionString, null);

        /// <summary>
        /// Gets launch message for SCM, BSS, etc.
        /// </summary>
        /// <param name="productName">Product identifier.</param>
        /// <param name="connectionString">Database connection string.</param>
        /// <param name="deploymentsDirectory">Deployments directory.</param>
        /// <returns>Launch message.</returns>
        public static ExternalLaunchMessage GetLaunchMessage(string productName, string connectionString, string deploymentsDirectory)
        {
            // Nulls are rejected before normalization; after it, only the normalized name is used
            // for lookups and messages.
            if (productName == null) throw new ArgumentNullException(nameof(productName));
            if (connectionString == null) throw new ArgumentNullException(nameof(connectionString));

            productName = ArtifactIdentity.NormalizeString(productName);
            // Validity is checked on the normalized form, so a name that only becomes valid after
            // normalization is accepted.
            if (!ArtifactIdentity.IsStringValid(productName)) throw new ArgumentOutOfRangeException(nameof(productName));

            // Get deployment manifest. Don't upgrade database - we only want to check if all required objects exist
            var productDatabase = new SqlDatabase(connectionString);

            if (!productDatabase.CheckIfDatabaseExists())
                throw new ExternalWorkflowException(string.Format(CultureInfo.CurrentCulture, ExternalWorkflowResources.ProductDatabaseDoesNotExist, productName));

            // The manifest is assigned inside the condition, so because of short-circuiting it is
            // read only when the product objects exist. One error covers both missing objects and
            // a null manifest, which guarantees the manifest is set past this block.
            DeploymentManifest deploymentManifest;
            if (!productDatabase.CheckIfProductObjectsExist() 
                || (deploymentManifest = productDatabase.GetDeploymentManifest(productName)) == null)
            {
                throw new ExternalWorkflowException(string.Format(CultureInfo.CurrentCulture,
                    ExternalWorkflowResources.ProductObjectsDoNotExistInProductDatabase, productName));
            }

            // Get distribution database connection string and check if distribution tables exist, but do not upgrade database

            var productDatabaseConnectionString = new SqlConnectionStringBuilder(connectionString);
            // A second builder keeps the server and credentials and swaps only the catalog:
            // "Initial Catalog=Prod" becomes "ZenleZa_Launcher". The first builder stays unchanged
            // for the product fields of the message.
            var distributionDatabaseBuilder = new SqlConnectionStringBuilder(connectionString);
            distributionDatabaseBuilder.InitialCatalog = "ZenleZa_Launcher";
            
            var distributionDatabase = new SqlDatabase(distributionDatabaseBuilder.ConnectionString);
            
            if (!distributionDatabase.CheckIfDatabaseExists())
                throw new ExternalWorkflowException(string.Format(CultureInfo.CurrentCulture, ExternalWorkflowResources.DistributionDatabaseDoesNotExist, productName));

            // The database existing is not enough; its distribution tables must exist too.
            if (!distributionDatabase.CheckIfDistributionObjectsExist())
            {
                throw new ExternalWorkflowException(string.Format(CultureInfo.CurrentCulture,
                    ExternalWorkflowResources.DistributionObjectsDoNotExistsInDistributionDatabase, productName));
            }

            // The distribution database is always the first source, and the product database is
            // added second only when it also holds distribution objects.
            IPackageSource[] orderedSources = productDatabase.CheckIfDistributionObjectsExist() ?
                new IPackageSource[] { distributionDatabase, productDatabase } :
                new IPackageSource[] { distributionDatabase };

            // Check if deployment files are ready

            var deployments = new LocalDeployments(
                deploymentsDirectory ?? DeploymentsDirectoryHelper.ActualDeploymentsDirectory, null);

            var deploymentDirectory = deployments.GetDeploymentDirectory(productName, deploymentManifest.DeploymentName);
            bool deploymentExists = Directory.Exists(deploymentDirectory);

            // A missing deployment folder and a failed content check raise the same
            // LocalDeploymentNotFull error.
            if (!deploymentExists)
                throw new ExternalWorkflowException(string.Format(CultureInfo.CurrentCulture, ExternalWorkflowResources.LocalDeploymentNotFull, productName));

            var deployment = deployments.GetOrAdd(productName, deploymentManifest.DeploymentName);

            // Check verifies the local deployment against the manifest using the ordered sources;
            // a false result means files are missing or incomplete.
            if (!deployment.Check(deploymentManifest, orderedSources))
                throw new ExternalWorkflowException(string.Format(CultureInfo.CurrentCulture, ExternalWorkflowResources.LocalDeploymentNotFull, productName));

            // Server, catalog, login and encryption values come from the two builders, so the
            // distribution catalog is always the fixed launcher name. Impersonation, launcher
            // location, scenario and startup file are left null.
            return new ExternalLaunchMessage
            {
                BinariesDirectory = deployment.BinariesDirectory,
                ConfigDirectory = deployment.ConfigDirectory,
                DeploymentName = deploymentManifest.DeploymentName,
                DistributionDatabaseEncryptedConnection = distributionDatabaseBuilder.Encrypt,
                DistributionDatabaseImpersonatedUserName = null,
                DistributionDatabaseIntegratedSecurity = distributionDatabaseBuilder.IntegratedSecurity,
                DistributionDatabaseLoginName = distributionDatabaseBuilder.UserID,
                DistributionDatabaseLoginPassword = distributionDatabaseBuilder.Password,
                DistributionDatabaseName = distributionDatabaseBuilder.InitialCatalog,
                DistributionDatabaseServerName = distributionDatabaseBuilder.DataSource,
                LauncherLocation = null,
                LaunchScenarioName = null,
                Product = deploymentManifest.Product,
                ProductDatabaseEncryptedConnection = productDatabaseConnectionString.Encrypt,
                ProductDatabaseImpersonatedUserName = null,
                ProductDatabaseIntegratedSecurity = productDatabaseConnectionString.IntegratedSecurity,
                ProductDatabaseLoginName = productDatabaseConnectionString.UserID,
                ProductDatabaseLoginPassword = productDatabaseConnectionString.Password,
                ProductDatabaseName = productDatabaseConnectionString.InitialCatalog,
                ProductDatabaseServerName = productDatabaseConnectionString.DataSource,
                StartupFile = null,
                WorkingDirectory = deployment.WorkingDirectory,
            };
        }        
    }
}
