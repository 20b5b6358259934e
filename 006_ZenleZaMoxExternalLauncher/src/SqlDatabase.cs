using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// A source of packages, asked in priority order when a deployment is checked.
    /// </summary>
    public interface IPackageSource
    {
        IEnumerable<PackageQueryResult> Query(ArtifactQuerySpecification specification, PackageQueryScope scope);
    }

    /// <summary>
    /// What a package query loads.
    /// </summary>
    public enum PackageQueryScope
    {
        Manifest
    }

    /// <summary>
    /// A product or distribution database on SQL Server. A product database holds the deployment
    /// manifests in DeploymentManifests(Product, Manifest); a distribution database (and a product
    /// database that also distributes) holds the packages in Packages(Name, Version, Size, Manifest).
    /// Failures of the server come out as ExternalWorkflowException with the SqlException inside.
    /// </summary>
    public sealed class SqlDatabase : IPackageSource
    {
        /// <summary>
        /// SQL Server error 4060: the database named in the connection string cannot be opened.
        /// </summary>
        private const int CannotOpenDatabase = 4060;
        private readonly string _connectionString;

        public SqlDatabase(string connectionString)
        {
            _connectionString = connectionString ?? throw new ArgumentNullException(nameof(connectionString));
        }

        public bool CheckIfDatabaseExists()
        {
            // Only error 4060 counts as a missing database; other server failures are wrapped and
            // thrown.
            try
            {
                using (var connection = new SqlConnection(_connectionString))
                    connection.Open();
                return true;
            }
            catch (SqlException ex) when (ex.Number == CannotOpenDatabase)
            {
                return false;
            }
            catch (SqlException ex)
            {
                throw new ExternalWorkflowException(ExternalWorkflowResources.DatabaseExceptionMessage, ex);
            }
        }

        public bool CheckIfProductObjectsExist() => TableExists("DeploymentManifests");

        public bool CheckIfDistributionObjectsExist() => TableExists("Packages");

        /// <summary>
        /// Null when the database holds no manifest for the product.
        /// </summary>
        public DeploymentManifest GetDeploymentManifest(string productName)
        {
            // Without ORDER BY, when several rows match the product, which one comes first is up
            // to the server.
            var rows = Read("SELECT Manifest FROM DeploymentManifests WHERE Product = @Product",
                r => r.GetString(0), new SqlParameter("@Product", productName));
            if (rows.Count == 0)
                return null;

            try
            {
                // Malformed XML is wrapped with the same message as an invalid manifest.
                return DeploymentManifest.FromXElement(XElement.Parse(rows[0]));
            }
            catch (XmlException ex)
            {
                throw new ExternalWorkflowException(ExternalWorkflowResources.DeploymentManifestExceptionMessage, ex);
            }
        }

        public IEnumerable<PackageQueryResult> Query(ArtifactQuerySpecification specification, PackageQueryScope scope)
        {
            if (specification == null) throw new ArgumentNullException(nameof(specification));

            // Only the name is filtered in SQL; version matching is done in memory by
            // IsSatisfiedBy.
            var rows = Read("SELECT Name, Version, Size, Manifest FROM Packages WHERE Name = @Name",
                r => Tuple.Create(new ArtifactIdentity(r.GetString(0), Version.Parse(r.GetString(1))), r.GetInt64(2), r.GetString(3)),
                new SqlParameter("@Name", specification.Name));

            // Each manifest is parsed only when its Lazy value is first read, so a bad one fails
            // then, as PackageException.
            return rows.Where(row => specification.IsSatisfiedBy(row.Item1))
                .Select(row => new PackageQueryResult(row.Item1, row.Item2, new Lazy<PackageManifest>(() => ParseManifest(row.Item3)), null))
                .ToArray();
        }

        private static PackageManifest ParseManifest(string manifest)
        {
            try
            {
                return PackageManifest.FromXElement(XElement.Parse(manifest));
            }
            catch (XmlException ex)
            {
                throw new PackageException(ex);
            }
            catch (PackageManifestException ex)
            {
                throw new PackageException(ex);
            }
        }

        /// <summary>
        /// UPPER on both sides ignores the collation's case rules; COUNT(*) returns one row, so [0]
        /// exists.
        /// </summary>
        private bool TableExists(string tableName)
            => Read("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE UPPER(TABLE_NAME) = UPPER(@Table)",
                r => Convert.ToInt32(r.GetValue(0)), new SqlParameter("@Table", tableName))[0] > 0;

        private List<T> Read<T>(string sql, Func<SqlDataReader, T> row, params SqlParameter[] parameters)
        {
            try
            {
                using (var connection = new SqlConnection(_connectionString))
                using (var command = new SqlCommand(sql, connection))
                {
                    // A SqlParameter can belong to only one command; each call passes new ones.
                    command.Parameters.AddRange(parameters);
                    connection.Open();
                    var rows = new List<T>();
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            rows.Add(row(reader));
                    return rows;
                }
            }
            catch (SqlException ex)
            {
                throw new ExternalWorkflowException(ExternalWorkflowResources.DatabaseExceptionMessage, ex);
            }
        }
    }
}
