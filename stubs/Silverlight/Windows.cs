// Stand-in for the Silverlight runtime: the application, its XAML loading, the dispatcher and the browser bridge.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Data;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public event EventHandler<StartupEventArgs> Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        /// <summary>
        /// Builds the component's content from the XAML resource that the URI names ("/Assembly;component/Path").
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using (Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                Build(component, XElement.Load(stream), component);
            }
        }

        // The host, which does the plug-in's part, raises the application's events through these.
        public void OnStartup()
        {
            this.Startup?.Invoke(this, new StartupEventArgs());
        }

        public void OnExit()
        {
            this.Exit?.Invoke(this, EventArgs.Empty);
        }

        public void OnUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            this.UnhandledException?.Invoke(this, e);
            if (!e.Handled)
            {
                ExceptionDispatchInfo.Throw(exception);
            }
        }

        private static void Build(object target, XElement element, object root)
        {
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                EventInfo handler = target.GetType().GetEvent(name);
                if (name == "Name")
                {
                    ((FrameworkElement)root).names[attribute.Value] = target;
                }
                else if (attribute.Name.Namespace != XNamespace.None)
                {
                    continue;
                }
                else if (handler != null)
                {
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                }
                else
                {
                    SetProperty(target, name, attribute.Value);
                }
            }
            foreach (XNode node in element.Nodes())
            {
                XElement child = node as XElement;
                string[] names = child == null ? null : child.Name.LocalName.Split('.');
                if (child == null)
                {
                    SetProperty(target, "Content", ((XText)node).Value.Trim());
                }
                else if (names.Length == 2)
                {
                    // A property element of a property that the stand-in lacks, such as Grid.RowDefinitions, is layout.
                    if (target.GetType().GetProperty(names[1])?.GetValue(target) is IList list)
                    {
                        foreach (XElement item in child.Elements())
                        {
                            list.Add(Create(item, root));
                        }
                    }
                }
                else if (target.GetType().GetProperty("Children")?.GetValue(target) is IList children)
                {
                    children.Add(Create(child, root));
                }
                else
                {
                    target.GetType().GetProperty("Content").SetValue(target, Create(child, root));
                }
            }
        }

        private static object Create(XElement element, object root)
        {
            // Each element is looked up by its local name among this assembly's
            // System.Windows.Controls types, whatever its XML namespace. An unknown name throws a
            // TypeLoadException, where Silverlight raises a XamlParseException.
            object target = Activator.CreateInstance(typeof(Application).Assembly.GetType("System.Windows.Controls." + element.Name.LocalName, true));
            Build(target, element, root);
            return target;
        }

        /// <summary>
        /// Sets a property that the stand-in element has; layout attributes, which it has not, are passed over.
        /// Of the markup extensions, only a column's {Binding Path=X} is applied.
        /// </summary>
        private static void SetProperty(object target, string name, string value)
        {
            PropertyInfo property = target.GetType().GetProperty(name);
            if (property == null || !property.CanWrite)
            {
                return;
            }
            if (!value.StartsWith("{"))
            {
                // Text goes through Convert.ChangeType rather than Silverlight's type converters.
                // So a value for an enum-typed property throws InvalidCastException here, where
                // Silverlight would parse the member name.
                property.SetValue(target, Convert.ChangeType(value, property.PropertyType));
            }
            else if (property.PropertyType == typeof(Binding))
            {
                // Only the Path=X form is read. {Binding X}, which Silverlight accepts, throws
                // IndexOutOfRangeException here, and {Binding Path=X, Mode=TwoWay} gives the path
                // "X, Mode".
                property.SetValue(target, new Binding(value.Split('=')[1].TrimEnd('}')));
            }
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class UIElement
    {
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public event EventHandler<RoutedEventArgs> Loaded;

        public object FindName(string name)
        {
            return this.names.GetValueOrDefault(name);
        }

        public void OnLoaded()
        {
            this.Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// The UI thread's queue: the host runs what is queued, in order.
    /// </summary>
    public class Dispatcher : Queue<Action>
    {
        public void BeginInvoke(Action a)
        {
            this.Enqueue(a);
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();

        public static HtmlDocument Document { get; } = new HtmlDocument();
    }

    public class HtmlWindow
    {
        /// <summary>
        /// There is no browser: the script is written to standard error.
        /// </summary>
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }

    public class HtmlDocument
    {
        /// <summary>
        /// The page's address, which the host sets.
        /// </summary>
        public Uri DocumentUri { get; set; }
    }
}

namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
    }
}

namespace System.ServiceModel.Web
{
    public sealed class WebGetAttribute : Attribute
    {
    }
}
