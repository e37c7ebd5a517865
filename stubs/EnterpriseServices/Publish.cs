// Stand-in for System.EnterpriseServices.Internal.Publish, whose GAC install is a Windows service
// (Mono's throws NotImplementedException). Referenced by the configuration tool in place of the
// framework's. There is no GAC here: the site loads the libraries from its bin folder, into which
// ConfigUtil copies them, so both calls do nothing.

namespace System.EnterpriseServices.Internal
{
    public class Publish
    {
        public void GacInstall(string assemblyPath)
        {
        }

        public void GacRemove(string assemblyPath)
        {
        }
    }
}
