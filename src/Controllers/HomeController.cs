/*
 * Serves the home and sign-in pages. A posted sign-in is checked against the injected user
 * repository. On success the name is stored in Session["user"] and the browser is sent to the
 * admin controller.
 */
using System.Web.Mvc;
using FGFinal.Models;

namespace FGFinal.Controllers {
    public class HomeController : Controller {

        IUserRepository repo;

        public HomeController(IUserRepository u) {
            repo = u;
        }

        public ActionResult index() {
            return View();
        }

        public ActionResult signin() {
            return View();
        }

        [HttpPost]
        public ActionResult signin(string name, string password) {
            if (repo.isUser(name, password)) {
                Session["user"] = name;
                return RedirectToAction("admin", "admin");
            }
            // On failure the sign-in view is rendered again, carrying this message in ViewBag.msg.
            ViewBag.msg = "Wrong name or password.";
            return View();
        }
    }
}
