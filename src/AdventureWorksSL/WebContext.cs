/*
 * Exposes the base class's current web context as this type. The App constructor registers the
 * instance that Current returns, and the cast fails if a different WebContextBase type is current.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ServiceModel.DomainServices.Client.ApplicationServices;

namespace AdventureWorksSL
{
    public sealed class WebContext : WebContextBase
    {
        public WebContext()
        {
        }

        public static new WebContext Current
        {
            get
            {
                return (WebContext)WebContextBase.Current;
            }
        }
    }
}
