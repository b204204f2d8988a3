// Stand-in for the Ninject web packages, which are not served here: only the members the site calls.
using System;
using System.Web;
using Ninject.Activation.Caching;

namespace Ninject.Web.Common {
    public class Bootstrapper {
        static IKernel kernel;

        public IKernel Kernel => kernel;

        public void Initialize(Func<IKernel> createKernel) => kernel = createKernel();

        public void ShutDown() {
            kernel.Dispose();
            kernel = null;
        }
    }

    public class NinjectHttpModule : IHttpModule {
        public void Init(HttpApplication context) {
            foreach (IHttpModule module in new Bootstrapper().Kernel.GetAll<IHttpModule>()) {
                module.Init(context);
            }
        }

        /// <summary>
        /// Empty in this stub, whereas the real NinjectHttpModule disposes the modules it
        /// initialized.
        /// </summary>
        public void Dispose() { }
    }

    public class HttpApplicationInitializationHttpModule : IHttpModule {
        readonly Func<IKernel> kernel;

        public HttpApplicationInitializationHttpModule(Func<IKernel> kernel) => this.kernel = kernel;

        public void Init(HttpApplication context) => kernel().Inject(context);

        public void Dispose() { }
    }

    public class OnePerRequestHttpModule : IHttpModule {
        public void Init(HttpApplication context) =>
            context.EndRequest += (s, e) => new Bootstrapper().Kernel.Components.Get<ICache>().Clear(HttpContext.Current);

        public void Dispose() { }
    }
}
