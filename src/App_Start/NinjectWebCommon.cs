using System;
using System.Web;
using System.Web.Mvc;

using FGFinal.Models;

using Microsoft.Web.Infrastructure.DynamicModuleHelper;

using Ninject;
using Ninject.Web.Common;

[assembly: PreApplicationStartMethod(typeof(FGFinal.App_Start.NinjectWebCommon), "Start")]

namespace FGFinal.App_Start {
    public static class NinjectWebCommon {
        private static readonly Bootstrapper bootstrapper = new Bootstrapper();

        /// <summary>
        /// Starts the application
        /// </summary>
        public static void Start() {
            // Dynamic modules are registered from this pre-start hook because ASP.NET accepts such
            // registration only before the application starts.
            DynamicModuleUtility.RegisterModule(typeof(OnePerRequestHttpModule));
            DynamicModuleUtility.RegisterModule(typeof(NinjectHttpModule));
            bootstrapper.Initialize(CreateKernel);
        }

        /// <summary>
        /// Stops the application.
        /// </summary>
        public static void Stop() {
            bootstrapper.ShutDown();
        }

        /// <summary>
        /// Creates the kernel that will manage your application.
        /// </summary>
        /// <returns>The created kernel.</returns>
        private static IKernel CreateKernel() {
            var kernel = new StandardKernel();
            kernel.Bind<Func<IKernel>>().ToMethod(ctx => () => new Bootstrapper().Kernel);
            kernel.Bind<IHttpModule>().To<HttpApplicationInitializationHttpModule>();

            RegisterServices(kernel);
            // MVC builds controllers through the kernel; TryGet yields null for types it cannot
            // resolve, so MVC then uses its default activator.
            DependencyResolver.SetResolver(t => kernel.TryGet(t), t => kernel.GetAll(t));
            return kernel;
        }

        /// <summary>
        /// Load your modules or register your services here!
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        private static void RegisterServices(IKernel kernel) {
            // adminController gets its IMenuRepository through this binding.
            kernel.Bind<IUserRepository>().To<UserRepository>();
            kernel.Bind<IMenuRepository>().To<MenuRepository>();
        }
    }
}
