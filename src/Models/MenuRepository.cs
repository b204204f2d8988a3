/*
 * Lists, reads and updates menu items through one Entity Framework context, created with the
 * repository and shared by all three calls.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace FGFinal.Models {
    public interface IMenuRepository {
        List<menuP> menuList();
        void editM(menuP m);
        menuP detailM(int id);
    }

    public class MenuRepository : IMenuRepository {
        foodGEntitiesS ent = new foodGEntitiesS();

        public List<menuP> menuList() {
            return ent.menuPs.ToList();
        }

        public void editM(menuP m) {
            // Setting the state to Modified attaches m if it is detached and marks every property,
            // so SaveChanges writes all columns of the row with m's id.
            ent.Entry(m).State = EntityState.Modified;
            ent.SaveChanges();
        }

        public menuP detailM(int id) {
            // Find gives null when no row has this id.
            return ent.menuPs.Find(id);
        }
    }
}
