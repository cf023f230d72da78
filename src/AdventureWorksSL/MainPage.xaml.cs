/*
 * Shows customers in a grid with a pager. Each load or refresh replaces the domain context, and
 * Save submits the edits tracked by whichever context is current.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using AdventureWorksSL.Web;
using System.ServiceModel.DomainServices.Client;
using System.Windows.Data;



namespace AdventureWorksSL
{
    public partial class MainPage : UserControl
    {
        private ADVWORKDomainContext cont = null;
        
        public MainPage()
        {
            InitializeComponent();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }



        private void LoadData()
        {
             biLoading.IsBusy = true;


            // A new context per load means a refresh drops any edits not yet submitted.
            cont = new ADVWORKDomainContext();
            LoadOperation<CustomerPresentationModel> lp = cont.Load(cont.GetCustomersWithAddressQuery());
            lp.Completed += new EventHandler(lp_Completed);
            
            

            // The view is built before the load finishes and wraps the operation's entity
            // collection, which fills in when the results arrive.
            PagedCollectionView view = new PagedCollectionView(lp.Entities);

            dpCustomers.Source = view;
            // The pager and the grid share one view, so paging the pager pages the grid.
            dgCustomers.ItemsSource = view;
            

        }

        /// <summary>
        /// Clears the busy indicator when the load finishes, whether it succeeded or failed.
        /// </summary>
        void lp_Completed(object sender, EventArgs e)
        {
            biLoading.IsBusy = false;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            cont.SubmitChanges();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

      
    }
}
