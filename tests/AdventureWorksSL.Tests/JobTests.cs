using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows;
using SilverlightHost;
using Xunit;

namespace AdventureWorksSL.Tests
{
    /// <summary>
    /// Each test runs the page in the host, as a user would, against a server stand-in of its own.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void StartShowsMainPageFromItsXamlAndRegistersTheWebContext()
        {
            string screen = new Plugin(StartServer()).Screen();

            Assert.IsType<MainPage>(Application.Current.RootVisual);
            Assert.Same(Application.Current.ApplicationLifetimeObjects[0], WebContext.Current);
            Assert.StartsWith("AdventureWorks Customers" + Environment.NewLine, screen);
            Assert.Contains("  | CustomerID | First Name | Last Name | Email Address | Phone | Address ID | Address Modified Date | City | Address Line 1 | Address Line 2 | PostalCode | State Province", screen);
            Assert.EndsWith("[Save] [Refresh]" + Environment.NewLine, screen);
        }

        [Fact]
        public void LoadFillsTheFirstPageAndClearsBusy()
        {
            string screen = new Plugin(StartServer()).Screen();

            Assert.DoesNotContain("(busy)", screen);
            // Eight rows and then four mean two pages: with a page size of 8, twelve entities give
            // (12 + 8 - 1) / 8 = 2 pages in PagedCollectionView.
            Assert.Equal(8, Rows(screen).Length);
            Assert.StartsWith("1 | 1 | Mara | Lindqvist |", Rows(screen)[0]);
            Assert.Contains("page 1 of 2", screen);
        }

        [Fact]
        public void PagerShowsTheRestAndTheCustomerWithTwoAddressesOnce()
        {
            Plugin plugin = new Plugin(StartServer());
            string first = plugin.Screen();
            plugin.Command("page 2");
            string second = plugin.Screen();

            Assert.Equal(4, Rows(second).Length);
            Assert.Contains("page 2 of 2", second);
            // Rows of both pages are searched together, so the customer must show on exactly one
            // row in all. Load merges results of the same identity into one entity and Distinct
            // drops the repeat.
            Assert.Single(Rows(first + second), row => row.Contains("Marchetti"));
        }

        [Fact]
        public void SavedEditsComeBackFromTheServiceOnRefresh()
        {
            Plugin plugin = new Plugin(StartServer());
            plugin.Command("edit 1 Phone 206-555-0199");
            plugin.Command("edit 2 City Kent");
            // Each command drains the dispatcher before returning, so the submit has reached the
            // service before Refresh is clicked.
            plugin.Command("click Save");
            plugin.Command("click Refresh");

            Assert.Contains("| 206-555-0199 |", Rows(plugin.Screen())[0]);
            Assert.Contains("| Kent |", Rows(plugin.Screen())[1]);
        }

        [Fact]
        public void RefreshDropsAnUnsavedEdit()
        {
            Plugin plugin = new Plugin(StartServer());
            plugin.Command("edit 1 City Kent");
            plugin.Command("click Refresh");

            Assert.Contains("| Seattle |", Rows(plugin.Screen())[0]);
        }

        [Fact]
        public void KeyColumnRefusesAnEditOfALoadedRow()
        {
            Plugin plugin = new Plugin(StartServer());

            // PropertyInfo.SetValue wraps whatever the setter throws in a
            // TargetInvocationException. Inside it is ValidateProperty's read-only refusal, which
            // a loaded entity, already in a set, cannot pass through an allowed initial value.
            Exception error = Assert.Throws<TargetInvocationException>(() => plugin.Command("edit 1 CustomerID 99"));
            Assert.IsType<InvalidOperationException>(error.InnerException);
            Assert.StartsWith("1 | 1 | Mara |", Rows(plugin.Screen())[0]);
        }

        [Fact]
        public void FailedLoadClearsBusyAndIsReportedToThePage()
        {
            StringWriter errors = new StringWriter();
            TextWriter standardError = Console.Error;
            Console.SetError(errors);
            try
            {
                Assert.DoesNotContain("(busy)", new Plugin(FreePage()).Screen());
            }
            finally
            {
                Console.SetError(standardError);
            }
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application Connection refused", errors.ToString());
        }

        private static string[] Rows(string screen)
        {
            // Only data rows begin with a digit, their row number. The title, the header starting
            // with spaces, the page line and the buttons line do not.
            return screen.Split(Environment.NewLine).Where(line => line.Length > 0 && char.IsDigit(line[0])).ToArray();
        }

        private static Uri FreePage()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped so that the
            // server can bind to it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return new Uri("http://127.0.0.1:" + port + "/AdventureWorksSLTestPage.aspx");
        }

        /// <summary>
        /// Runs the server stand-in's program in this process, on a free port, and waits until it listens.
        /// </summary>
        private static Uri StartServer()
        {
            Uri page = FreePage();
            string[] args = { "--urls", page.GetLeftPart(UriPartial.Authority), "--Logging:LogLevel:Default=Warning" };
            // The server's top-level program blocks in app.Run, so it runs on a background thread,
            // which does not keep the test process alive.
            new Thread(() => Assembly.Load("ADVWORKDomainService").EntryPoint.Invoke(null, new object[] { args })) { IsBackground = true }.Start();
            // Connects repeatedly until the server accepts a connection, giving up after 30
            // seconds.
            SpinWait.SpinUntil(delegate
            {
                try
                {
                    new TcpClient(page.Host, page.Port).Dispose();
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }, 30000);
            return page;
        }
    }
}
