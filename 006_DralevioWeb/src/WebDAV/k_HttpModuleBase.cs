/*
 * Base HTTP module that hooks PreRequestHandlerExecute and gives subclasses two extension points:
 * OnInitApplication, called once per Init, and OnSessionBegin, called with the session whenever
 * the selected handler requires session state.
 */
using System;
using System.Web;
using System.Web.SessionState;

namespace Dralevio.Web.WebDAV
{
    public class k_HttpModuleBase : IHttpModule
    {
        private HttpApplication mk_Application;

        #region IHttpModule

        public void Dispose()
        {
        }

        public void Init(HttpApplication ak_Application)
        {
            mk_Application = ak_Application;
            mk_Application.PreRequestHandlerExecute += Application_PreRequestHandlerExecute;

            OnInitApplication(ak_Application);
        }

        #endregion

        private void Application_PreRequestHandlerExecute(Object sender, EventArgs e)
        {
            // Runs on every request whose handler needs session state, not only when a session
            // starts. Exceptions from OnSessionBegin are swallowed so they never fail the request.
            if (mk_Application.Context.Handler is IRequiresSessionState)
            {
                try { OnSessionBegin(mk_Application.Context.Session); }
                catch { }
            }
        }

        protected virtual void OnSessionBegin(HttpSessionState ak_Session)
        {
        }

        protected virtual void OnInitApplication(HttpApplication ak_Application)
        {
        }
    }
}
