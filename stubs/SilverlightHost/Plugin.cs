// Stand-in for the browser and the Silverlight plug-in: given the page's address, it starts App, runs the dispatcher,
// hands unhandled errors to App, prints the page as text and takes typed commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using AdventureWorksSL;

namespace SilverlightHost
{
    public sealed class Plugin
    {
        private readonly App app;

        public Plugin(Uri page)
        {
            HtmlPage.Document.DocumentUri = page;
            this.app = new App();
            this.Run(this.app.OnStartup);
            // Every element reachable from RootVisual gets Loaded once, here, after Startup and
            // all that it queued have run. Silverlight raises Loaded as each element enters the
            // live tree.
            foreach (FrameworkElement element in this.Elements(this.app.RootVisual))
            {
                this.Run(element.OnLoaded);
            }
        }

        public static void Main(string[] args)
        {
            Plugin plugin = new Plugin(new Uri(args[0]));
            Console.Write(plugin.Screen());
            for (string line = Console.ReadLine(); line != null && line != "quit"; line = Console.ReadLine())
            {
                try
                {
                    plugin.Command(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine((e.InnerException ?? e).Message);
                }
                Console.Write(plugin.Screen());
            }
            plugin.Run(plugin.app.OnExit);
        }

        /// <summary>
        /// page N, click NAME, or edit ROW COLUMN VALUE: ROW counts on the page shown, COLUMN is the column's binding.
        /// </summary>
        public void Command(string line)
        {
            string[] words = line.Split(' ', 4);
            if (words[0] == "page")
            {
                this.Find<DataPager>().PageIndex = int.Parse(words[1]) - 1;
            }
            else if (words[0] == "click")
            {
                this.Run(this.Find<Button>(words[1]).OnClick);
            }
            else if (words[0] == "edit")
            {
                DataGrid grid = this.Find<DataGrid>();
                object row = grid.ItemsSource.Cast<object>().ElementAt(int.Parse(words[1]) - 1);
                PropertyInfo property = row.GetType().GetProperty(grid.Columns.Single(c => c.Binding.Path == words[2]).Binding.Path);
                property.SetValue(row, Convert.ChangeType(words[3], property.PropertyType));
            }
            else
            {
                throw new ArgumentException("Commands: page N, click Save, click Refresh, edit ROW COLUMN VALUE, quit");
            }
        }

        public string Screen()
        {
            DataGrid grid = this.Find<DataGrid>();
            DataPager pager = this.Find<DataPager>();
            StringBuilder screen = new StringBuilder();
            screen.AppendLine(this.Find<Label>().Content + (this.Find<BusyIndicator>().IsBusy ? "  (busy)" : ""));
            screen.AppendLine("  | " + string.Join(" | ", grid.Columns.Select(c => c.Header)));
            int number = 1;
            foreach (object row in grid.ItemsSource)
            {
                screen.AppendLine(number++ + " | " + string.Join(" | ", grid.Columns.Select(c => row.GetType().GetProperty(c.Binding.Path).GetValue(row))));
            }
            screen.AppendLine("page " + (pager.PageIndex + 1) + " of " + pager.PageCount);
            screen.AppendLine(string.Join(" ", this.Elements(this.app.RootVisual).OfType<Button>().Select(b => "[" + b.Content + "]")));
            return screen.ToString();
        }

        private T Find<T>(string content = null) where T : FrameworkElement
        {
            return this.Elements(this.app.RootVisual).OfType<T>().First(e => content == null || (e as ContentControl)?.Content as string == content);
        }

        private IEnumerable<FrameworkElement> Elements(UIElement element)
        {
            IEnumerable<FrameworkElement> children = (IEnumerable<FrameworkElement>)(element as Grid)?.Children ?? new[] { (element as ContentControl)?.Content as FrameworkElement };
            return new[] { (FrameworkElement)element }.Concat(children.Where(c => c != null).SelectMany(this.Elements));
        }

        /// <summary>
        /// Runs the action through the dispatcher, then all that it queues; what throws goes to App.
        /// </summary>
        private void Run(Action action)
        {
            Deployment.Current.Dispatcher.BeginInvoke(action);
            // The whole queue is drained before Run returns, and the requests inside it block
            // here. So a command's loads and submits are finished when Command returns, which
            // Silverlight's asynchronous service calls do not give.
            while (Deployment.Current.Dispatcher.TryDequeue(out Action next))
            {
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    this.app.OnUnhandledException(e);
                }
            }
        }
    }
}
