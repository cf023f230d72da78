using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ServiceModel.DomainServices.Client;
using System.ServiceModel.DomainServices.Client.ApplicationServices;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace AdventureWorksSL.Web
{
    /// <summary>
    /// The 'ADVWORKDomainContext' DomainContext.
    /// </summary>
    public sealed class ADVWORKDomainContext : DomainContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ADVWORKDomainContext"/> class.
        /// </summary>
        public ADVWORKDomainContext() : 
                this(new WebDomainClient<IADVWORKDomainServiceContract>(new Uri("AdventureWorksSL-Web-ADVWORKDomainService.svc", UriKind.Relative)))
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ADVWORKDomainContext"/> class with the specified service URI.
        /// </summary>
        /// <param name="serviceUri">The ADVWORKDomainService service URI.</param>
        public ADVWORKDomainContext(Uri serviceUri) : 
                this(new WebDomainClient<IADVWORKDomainServiceContract>(serviceUri))
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ADVWORKDomainContext"/> class with the specified <paramref name="domainClient"/>.
        /// </summary>
        /// <param name="domainClient">The DomainClient instance to use for this DomainContext.</param>
        public ADVWORKDomainContext(DomainClient domainClient) : 
                base(domainClient)
        {
        }
        
        /// <summary>
        /// Gets the set of <see cref="CustomerPresentationModel"/> entity instances that have been loaded into this <see cref="ADVWORKDomainContext"/> instance.
        /// </summary>
        public EntitySet<CustomerPresentationModel> CustomerPresentationModels
        {
            // Returns the container's single edit-enabled set, the same one that queries load
            // into.
            get
            {
                return base.EntityContainer.GetEntitySet<CustomerPresentationModel>();
            }
        }
        
        #region Web Client Operations
        
        /// <summary>
        /// Creates a query that represents invocations of the 'GetCustomersWithAddress' method.
        /// </summary>
        /// <returns>An <see cref="EntityQuery{T}"/> that can be evaluated or further composed.</returns>
        public EntityQuery<CustomerPresentationModel> GetCustomersWithAddressQuery()
        {
            // Checks the call against the method's validation rules before any query is built; the
            // query takes no parameters, so null is passed.
            this.ValidateMethod("GetCustomersWithAddressQuery", null);
            // The arguments are: no parameters, not a side-effecting call (sent as a GET, matching
            // WebGet on the contract), and composable, so paging or sorting can be appended.
            return base.CreateQuery<CustomerPresentationModel>("GetCustomersWithAddress", null, false, true);
        }
        #endregion
        
        /// <summary>
        /// Creates a new EntityContainer for this DomainContext's EntitySets.
        /// </summary>
        /// <returns>A new container instance.</returns>
        protected override EntityContainer CreateEntityContainer()
        {
            // Called by the base class to set up entity storage; every set the context exposes
            // must be created here.
            return new ADVWORKDomainContextEntityContainer();
        }
        
        /// <summary>
        /// Holds the only entity set this context knows about; loading a type with no set here
        /// fails.
        /// </summary>
        internal sealed class ADVWORKDomainContextEntityContainer : EntityContainer
        {
            public ADVWORKDomainContextEntityContainer()
            {
                // Edit lets existing rows be changed and submitted, but not added or removed, so
                // SubmitChanges sends updates only.
                this.CreateEntitySet<CustomerPresentationModel>(EntitySetOperations.Edit);
            }
        }
        
        /// <summary>
        /// Domain service contract for the 'ADVWORKDomainService' DomainServiceProxy.
        /// </summary>
        [ServiceContract()]
        public interface IADVWORKDomainServiceContract
        {
            /// <summary>
            /// Contract for the asynchronous invocation of the 'GetCustomersWithAddress' query.
            /// </summary>
            [OperationContract(AsyncPattern=true, Action="http://tempuri.org/ADVWORKDomainService/GetCustomersWithAddress", ReplyAction="http://tempuri.org/ADVWORKDomainService/GetCustomersWithAddressResponse")]
            [FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/ADVWORKDomainService/GetCustomersWithAddressDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            [WebGet()]
            System.IAsyncResult BeginGetCustomersWithAddress(System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Ends an asynchronous invocation of the 'GetCustomersWithAddress' query.
            /// </summary>
            /// <param name="result">The invocation result returned by the service.</param>
            /// <returns>The result returned by the 'GetCustomersWithAddress' query.</returns>
            QueryResult<CustomerPresentationModel> EndGetCustomersWithAddress(System.IAsyncResult result);
            /// <summary>
            /// Contract for the asynchronous invocation of the 'SubmitChanges' method.
            /// </summary>
            [OperationContract(AsyncPattern=true, Action="http://tempuri.org/ADVWORKDomainService/SubmitChanges", ReplyAction="http://tempuri.org/ADVWORKDomainService/SubmitChangesResponse")]
            [FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/ADVWORKDomainService/SubmitChangesDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            System.IAsyncResult BeginSubmitChanges(System.Collections.Generic.IEnumerable<ChangeSetEntry> changeSet, System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Ends an asynchronous invocation of the 'SubmitChanges' operation.
            /// </summary>
            /// <param name="result">The invocation result returned by the service.</param>
            /// <returns>A collection of change set entries representing the result of the operation.</returns>
            System.Collections.Generic.IEnumerable<ChangeSetEntry> EndSubmitChanges(System.IAsyncResult result);
        }
    }
}
