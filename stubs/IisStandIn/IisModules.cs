// Stand-in for IIS's integrated pipeline, which Mono's ASP.NET lacks: Mono reads only
// system.web/httpModules, where the stand-in site lists this module. It starts every module that
// the site's web.config lists under system.webServer/modules, in their order, so that registering a
// module there (as ConfigUtil does for IIS) turns it on and unregistering turns it off.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Compilation;
using System.Xml;

namespace com.cydalix.stubs
{
    public class IisModules : IHttpModule
    {
        private readonly List<IHttpModule> modules = new List<IHttpModule>();

        public void Init(HttpApplication context)
        {
            var config = new XmlDocument();
            config.Load(HttpRuntime.AppDomainAppPath + "web.config");
            foreach (XmlElement add in config.SelectNodes("/configuration/system.webServer/modules/add"))
            {
                Type type = BuildManager.GetType(add.GetAttribute("type"), false);
                if (type != null && typeof(IHttpModule).IsAssignableFrom(type))
                {
                    var module = (IHttpModule)Activator.CreateInstance(type, true);
                    module.Init(context);
                    modules.Add(module);
                }
            }
        }

        public void Dispose()
        {
            foreach (IHttpModule module in modules)
            {
                module.Dispose();
            }
        }
    }
}
