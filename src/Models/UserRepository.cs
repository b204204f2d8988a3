/*
 * Accepts a sign-in only when some user row matches both name and password exactly.
 */
using System.Linq;

namespace FGFinal.Models {
    public interface IUserRepository {
        bool isUser(string name, string password);
    }

    public class UserRepository : IUserRepository {
        foodGEntitiesS ent = new foodGEntitiesS();

        public bool isUser(string name, string password) {
            return ent.users.Any(u => u.name == name && u.password == password);
        }
    }
}
