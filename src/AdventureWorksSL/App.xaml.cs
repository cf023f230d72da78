/*
 * Starts the Silverlight application: the constructor wires the lifetime events and registers a
 * WebContext, Startup shows MainPage, and unhandled exceptions are passed to the hosting page's
 * script engine unless a debugger is attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ServiceModel.DomainServices.Client;
using System.ServiceModel.DomainServices.Client.ApplicationServices;


namespace AdventureWorksSL
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;
            // Registering the WebContext as a lifetime object lets WebContext.Current return this
            // instance.
            this.ApplicationLifetimeObjects.Add(new WebContext());

            InitializeComponent();

        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new MainPage();
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // With a debugger attached the exception stays unhandled so the debugger sees it;
            // otherwise it is marked handled so the application keeps running.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                e.Handled = true;
                Deployment.Current.Dispatcher.BeginInvoke(delegate
                {
                    this.ReportErrorToDOM(e);
                });
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Double quotes become single quotes and CRLF becomes the two characters \n, so
                // the message fits inside the double-quoted one-line script string.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", @"\n");
            System.Windows.Browser.HtmlPage.Window.
                   Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
