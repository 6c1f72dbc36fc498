// Stand-in for the ESIA sign-in pages the desk opens in its browser: a login form at
// /smaservices/esia/login that checks a seed user's login and password, then redirects to
// /smaservices/esia/callback whose page text is a one-time sign-in guid for IServiceManager.LoginEsia.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace DRAMEVAN.ReportingServer.Stub
{
    internal class EsiaPage
    {
        readonly Store _store;
        readonly ReportingService _service;
        readonly HttpListener _listener = new HttpListener();

        public EsiaPage(Store store, ReportingService service, int port)
        {
            _store = store;
            _service = service;
            _listener.Prefixes.Add(string.Format("http://+:{0}/smaservices/esia/", port));
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        public void Stop() { _listener.Close(); }

        void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try { context = _listener.EndGetContext(result); }
            catch (Exception) { return; }
            _listener.BeginGetContext(OnContext, null);
            try { Handle(context); }
            catch (Exception ex) { Console.WriteLine("ESIA page: " + ex.Message); }
            finally { context.Response.Close(); }
        }

        void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (path.EndsWith("/callback"))
            {
                Write(context, context.Request.QueryString["ticket"] ?? "");
                return;
            }
            string error = "";
            if (context.Request.HttpMethod == "POST")
            {
                var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd());
                lock (_store.Lock)
                {
                    var user = _store.Users.FirstOrDefault(u => string.Equals((string)u.Attribute("userCode"), form["login"], StringComparison.OrdinalIgnoreCase));
                    if (user != null && (string)user.Attribute("password") == form["password"])
                    {
                        var ticket = Guid.NewGuid().ToString("D");
                        _service.EsiaTickets[ticket] = (string)user.Attribute("id");
                        context.Response.Redirect("callback?ticket=" + ticket);
                        return;
                    }
                }
                error = "<p>Неверное имя пользователя или пароль</p>";
            }
            Write(context, "<html><body><form method='post' action='login'>" + error +
                "<p>Логин <input name='login'/></p><p>Пароль <input name='password' type='password'/></p><input type='submit' value='Войти'/></form></body></html>");
        }

        static void Write(HttpListenerContext context, string html)
        {
            var data = Encoding.UTF8.GetBytes(html);
            context.Response.ContentType = "text/html; charset=utf-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
