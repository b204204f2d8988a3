/*
 * Serves the admin area for a menu of items: listing, creating, editing and deleting items,
 * showing users and the selected records, changing a password, and a JSON item search. Each action
 * first reads Session["user"]: a null value sends the browser to Home/signin, and several actions
 * also require the value "admin", redirecting anyone else. Listing, editing and details go through
 * the injected repository, while the other actions open their own foodGEntitiesS context. Most
 * pages set ViewBag.tab to a fixed number before returning a view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using FGFinal.Models;

namespace FGFinal.Controllers {
    public class adminController : Controller {

        /// <summary>
        /// Set once by the constructor and used by admin, the Edit POST and Details.
        /// </summary>
        IMenuRepository repo;

        public adminController(IMenuRepository u) {
            repo = u;
        }

        /// <summary>
        /// Three outcomes: no user goes to sign-in, "admin" gets the repository's menu list, and
        /// any other user goes to adminMain.
        /// </summary>
        public ActionResult admin() {
            ViewBag.tab = 4;
            
            if (Session["user"] == null) {
                return RedirectToAction("signin", "Home");
            }
            else if (Session["user"].ToString().Equals("admin")) {
                List<menuP> items = repo.menuList();
                return View(items);
            }

            else {
                return RedirectToAction("adminMain");
            }
        }

        public ActionResult report() {
            foodGEntitiesS ent = new foodGEntitiesS();
            ViewBag.tab = 6;

            // The outer test lets through only a missing user or "admin", so every other user goes
            // to adminMain. An empty selecteds table also goes to adminMain instead of showing an
            // empty report.
            if (Session["user"] == null || Session["user"].ToString() == "admin") {
                if (Session["user"] == null) {
                    return RedirectToAction("signin", "Home");
                }
                else if (Session["user"].ToString().Equals("admin")) {
                    List<selected> list = ent.selecteds.ToList();
                    if (list.Any()) {
                        return View(list);
                    }
                    else {
                        return RedirectToAction("adminMain");
                    }
                }
            } else {
                return RedirectToAction("adminMain");
            }

            // The inner branches above return for both cases that can pass the outer test, but the
            // compiler still needs a return on this path.
            return RedirectToAction("adminMain");
        }

        public ActionResult adminMain() {
            ViewBag.tab = 1;
            return View();
        }

        /// <summary>
        /// id defaults to 0 when the route gives none. Find looks the item up by primary key, and a
        /// missing row returns 404. This action checks only that some user is signed in.
        /// </summary>
        public ActionResult Edit(int id = 0) {
            ViewBag.tab = 4;
            if (Session["user"] == null) {
                return RedirectToAction("signin", "Home");
            }
            else {
                foodGEntitiesS ent = new foodGEntitiesS();
                menuP item = ent.menuPs.Find(id);

                if (item == null) {
                    return HttpNotFound();
                }

                return View(item);
            }
        }


        /// <summary>
        /// Model binding fills m from the posted form. repo.editM stores it, then the browser goes
        /// back to the admin list.
        /// </summary>
        [HttpPost]
        public ActionResult Edit(menuP m) {
            if (Session["user"] == null) {
                return RedirectToAction("signin", "Home");
            }
            repo.editM(m);
            return RedirectToAction("admin");
        }

        [HttpPost]
        public ActionResult logo1() {
            // Removes every session value, so all later checks see a null user and redirect to
            // sign-in.
            Session.Clear();
            return RedirectToAction("index", "Home");
        }

        public ActionResult Delete(int id = 0) {
            ViewBag.tab = 4;
            if (Session["user"] == null) {
                return RedirectToAction("signin", "Home");
            }
            else {
                foodGEntitiesS ent = new foodGEntitiesS();
                menuP item = ent.menuPs.Find(id);
                if (item == null) {
                    return HttpNotFound();
                }

                return View(item);
            }
        }

        /// <summary>
        /// C# cannot have two methods named Delete that both take one int. ActionName maps a POST
        /// to Delete onto this method, while the GET Delete shows the confirmation view.
        /// </summary>
        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id) {
            if (Session["user"] == null) {
                return RedirectToAction("signin", "Home");
            }
            foodGEntitiesS ent = new foodGEntitiesS();
            menuP menu = ent.menuPs.Find(id);
            if (menu == null) {
                return HttpNotFound();
            }
            // Remove only marks the entity; SaveChanges issues the delete.
            ent.menuPs.Remove(menu);
            ent.SaveChanges();
            return RedirectToAction("admin");
        }

        /// <summary>
        /// Needs no signed-in user; a missing item returns 404.
        /// </summary>
        public ActionResult Details(int id = 0) {
            menuP item= repo.detailM(id);

            if (item == null) {
                return HttpNotFound();
            }
            return View(item);
        }

        public ActionResult viewUser() {
            ViewBag.tab = 7;
            if (Session["user"] == null) {
                return RedirectToAction("signin", "Home");
            }
            if (Session["user"].ToString() == "admin") {
                foodGEntitiesS ent = new foodGEntitiesS();
                return View(ent.userInfoes.ToList());
            }
            else {

                return RedirectToAction("adminMain");
            }
        }

        public ActionResult Create() {
            ViewBag.tab = 2;
            // Convert.ToString turns a null session value into an empty string, so nm is never
            // null.
            String nm = Convert.ToString(Session["user"]);
            if (Session["user"] == null) {
                return RedirectToAction("signin", "Home");
            } else if (nm == "admin") {
                return View();
            }
            return RedirectToAction("signin", "Home");

        }


        [HttpPost]
        public ActionResult createMenu() {
            if (Session["user"] == null) {
                return RedirectToAction("signin", "Home");
            }
            menuP m = new menuP();
            foodGEntitiesS ent = new foodGEntitiesS();

            String itemName = Request["itemName"];
            int price = int.Parse(Request["price"]);
            int quantity = int.Parse(Request["quantity"]);

            // Every uploaded file is checked. A file with an empty name, or with an extension not
            // in the list (compared in lower case), is skipped.
            for (int i = 0; i < Request.Files.Count; i++) {
                HttpPostedFileBase Uploads = Request.Files[i];
                string fileName = Path.GetFileName(Uploads.FileName);
                string folder = Path.GetFullPath(Server.MapPath("~/images/itemss/"));
                if (string.IsNullOrEmpty(fileName) || !new[] { ".jpg", ".jpeg", ".png", ".gif", ".webp" }.Contains(Path.GetExtension(fileName).ToLower())) {
                    continue;
                }
                // The combined full path must sit directly in the images folder, compared without
                // trailing separators and ignoring case, or the file is skipped. For example,
                // "Pic.PNG" passes the extension test and is saved as folder\Pic.PNG.
                string target = Path.GetFullPath(Path.Combine(folder, fileName));
                string targetDir = Path.GetDirectoryName(target);
                if (targetDir == null || !string.Equals(targetDir.TrimEnd(Path.DirectorySeparatorChar), folder.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }
                Uploads.SaveAs(target);
                // Keeps the URL-encoded name of the last accepted file. If no file is accepted,
                // type stays unset.
                m.type = Server.UrlEncode(fileName);
            }

            m.itemName = itemName;
            m.price = price;
            m.quantity = quantity;
            ent.menuPs.Add(m);
            ent.SaveChanges();

            return RedirectToAction("adminMain");
        }

        [HttpPost]
        public ActionResult SaveFile() {
            return View();
        }

        public ActionResult search() {
            if (Session["user"] == null) {
                return RedirectToAction("signin", "Home");
            }

            else if (Session["user"].ToString() == "admin") {
                // Admin gets a blank menuP model for the search form; other users are sent to
                // sign-in.
                return View(new menuP());
            } else {
                return RedirectToAction("signin", "Home");
            }


        }

        
        
         public ActionResult chpaswd() {
            ViewBag.tab = 3;
            if (Session["user"] == null) {
                return RedirectToAction("signin", "Home");
            }
            if (Session["user"].ToString() == "admin") {
                return View();
            }
            else {
                return RedirectToAction("adminMain");
            }


        }

        [HttpPost]
        public ActionResult chp() {
            if (Session["user"] == null) {
                return RedirectToAction("signin", "Home");
            }
            foodGEntitiesS ent = new foodGEntitiesS();

            var name = Request["name"];
            var old = Request["old"];
            var newP = Request["new"];

            var list = (from s1 in ent.users where (s1.name == name) && (s1.password == old) select s1);

            if (list.Any()) {
                foreach (user a in list) {
                    a.password = newP;
                }
                ent.SaveChanges();
            }

            return RedirectToAction("adminMain");
        }

        /// <summary>
        /// Matches itemName exactly against key. Only itemName, type and price are copied into
        /// fresh menuP objects, so the JSON leaves other fields at their defaults. No match returns
        /// an empty array. AllowGet permits the JSON result on GET requests.
        /// </summary>
        public JsonResult getSearchItemN(string key) {
            foodGEntitiesS ent = new foodGEntitiesS();
            Console.WriteLine(key);
            List<menuP> results = new List<menuP>();
            var list = (from u in ent.menuPs where u.itemName.Equals(key) select u);
            if (list.Any()) {
                menuP de;
                foreach (menuP m in list) {
                    de = new menuP();
                    de.itemName = m.itemName;
                    de.type = m.type;
                    de.price = m.price;
                    results.Add(de);
                }
            }
            return Json(results, JsonRequestBehavior.AllowGet);
        }



        protected override void Dispose(bool disposing) {
            foodGEntitiesS ent = new foodGEntitiesS();
            ent.Dispose();
            base.Dispose(disposing);
        }
    }
}
