/*
 * Runs report creation inside a separate application domain. RendererProxy.Create asks
 * RemoteLoader for an instance built in a fresh domain whose base directory is the proxy
 * assembly's folder, and gets back a remoting reference. CreateReport calls on that reference run
 * Renderer.CreateReport in the other domain. The proxy's lease gets a zero initial lease time,
 * which in .NET Remoting means it never expires.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Lifetime;
using dalraRa.ReportingCoreBase;
using System.Security.Policy;

namespace dalraRa.ReportingCore
{
    public class RendererProxy : MarshalByRefObject
    {
        public static RendererProxy Create()
        {
            return RemoteLoader.CreateProxy<RendererProxy>();
        }

        public void CreateReport(ReportTemplateInfo[] templates, IReportOutput[] outputs)
        {
            Renderer.CreateReport(templates, outputs);
        }

        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();
            if (lease.CurrentState == LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.Zero;
            }
            return lease;
        }
    }

    static class RemoteLoader
    {
        public static T CreateProxy<T>()
        {
            AppDomainSetup domainInfo = new AppDomainSetup();
            // The new domain looks for assemblies in the folder of T's assembly and is given
            // MyComputer zone evidence.
            domainInfo.ApplicationBase = Path.GetDirectoryName(typeof(T).Assembly.Location);
            Evidence adevidence = new Evidence();
            // AddHost rather than AddHostEvidence<T>, which Mono lacks; both add the zone as host evidence.
            adevidence.AddHost(new Zone(System.Security.SecurityZone.MyComputer));
            AppDomain domain = AppDomain.CreateDomain("RemoteLoader Domain", adevidence, domainInfo);
            // The resolve handler is attached only around CreateInstanceAndUnwrap, where the
            // current domain may need to resolve T's assembly by name for the returned proxy. It
            // answers with an already loaded assembly that has the same full name, or with null.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            T proxy = (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            return proxy;
        }

        static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.FullName == args.Name)
                {
                    return assembly;
                }
            }
            return null;
        }
    }
}
