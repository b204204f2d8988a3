/*
 * Declares the Entity Framework context with its four tables and their row classes. It also
 * declares a code-based DbConfiguration that points Entity Framework at the SQLite provider for
 * its connection factory, provider services and factory resolution.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace FGFinal.Models {
    public class foodGEntitiesS : DbContext {
        /// <summary>
        /// The tests reach these tables directly by the names menuPs, selecteds, userInfoes and
        /// users.
        /// </summary>
        public DbSet<menuP> menuPs { get; set; }
        public DbSet<selected> selecteds { get; set; }
        public DbSet<userInfo> userInfoes { get; set; }
        public DbSet<user> users { get; set; }
    }

    public class menuP {
        public int id { get; set; }
        public string itemName { get; set; }
        public string type { get; set; }
        /// <summary>
        /// Price and quantity are whole numbers, so fractional prices cannot be stored.
        /// </summary>
        public int price { get; set; }
        public int quantity { get; set; }
    }

    public class selected {
        public int id { get; set; }
        /// <summary>
        /// The report page lists these rows, each pairing a name with an item, its price and a
        /// quantity.
        /// </summary>
        public string name { get; set; }
        public string itemName { get; set; }
        public int price { get; set; }
        public int quantity { get; set; }
    }

    public class userInfo {
        public int id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
    }

    public class user {
        public int id { get; set; }
        public string name { get; set; }
        public string password { get; set; }
    }

    // SQLite stands in for SQL Server.
    public class SQLiteConfiguration : DbConfiguration, IDbProviderFactoryResolver {
        /// <summary>
        /// Both registrations use the invariant name "System.Data.SQLite", so connections naming
        /// that provider get the SQLite ADO.NET factory and the matching Entity Framework services.
        /// </summary>
        public SQLiteConfiguration() {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetProviderFactoryResolver(this);
        }

        /// <summary>
        /// A SQLite connection maps straight to the factory registered above; any other connection
        /// falls back to a DbProviderFactories lookup.
        /// </summary>
        public DbProviderFactory ResolveProviderFactory(DbConnection connection) =>
            connection is SQLiteConnection ? SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
    }
}
