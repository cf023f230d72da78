// Stand-in for the RIA Services client: entities and their change tracking, the domain context's load and submit,
// and a domain client that speaks DataContractSerializer XML over plain HTTP.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Browser;

namespace System.ServiceModel.DomainServices.Client
{
    [Flags]
    public enum EntitySetOperations
    {
        Edit = 2
    }

    [DataContract]
    public abstract class Entity : INotifyPropertyChanged
    {
        // Not data members: an entity that the serializer builds starts detached and unmodified.
        internal EntitySet entitySet;

        internal Entity original;

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract object GetIdentity();

        /// <summary>
        /// Keeps the state from before the first change of an entity whose set allows Edit; that marks it modified.
        /// </summary>
        protected void RaiseDataMemberChanging(string propertyName)
        {
            if (this.original == null && this.entitySet != null && this.entitySet.operations.HasFlag(EntitySetOperations.Edit))
            {
                this.original = (Entity)this.MemberwiseClone();
            }
        }

        protected void RaiseDataMemberChanged(string propertyName)
        {
            this.RaisePropertyChanged(propertyName);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Throws when the value breaks [Editable] (an initial value is allowed only before the entity is loaded or
        /// attached) or the member's validation attributes.
        /// </summary>
        protected void ValidateProperty(string propertyName, object value)
        {
            EditableAttribute editable = this.GetType().GetProperty(propertyName).GetCustomAttribute<EditableAttribute>();
            if (editable != null && !editable.AllowEdit && !(editable.AllowInitialValue && this.entitySet == null))
            {
                throw new InvalidOperationException("The property '" + propertyName + "' is read-only.");
            }
            Validator.ValidateProperty(value, new ValidationContext(this) { MemberName = propertyName });
        }
    }

    public class EntitySet
    {
        internal EntitySetOperations operations;

        internal readonly Dictionary<object, Entity> entities = new Dictionary<object, Entity>();

        /// <summary>
        /// Returns the entity of the set with the same identity, or attaches the one given.
        /// </summary>
        internal Entity Merge(Entity entity)
        {
            if (!this.entities.TryGetValue(entity.GetIdentity(), out Entity existing))
            {
                entity.entitySet = this;
                this.entities.Add(entity.GetIdentity(), existing = entity);
            }
            return existing;
        }
    }

    public sealed class EntitySet<TEntity> : EntitySet where TEntity : Entity
    {
    }

    public abstract class EntityContainer
    {
        internal readonly Dictionary<Type, EntitySet> sets = new Dictionary<Type, EntitySet>();

        public EntitySet<TEntity> GetEntitySet<TEntity>() where TEntity : Entity
        {
            if (!this.sets.TryGetValue(typeof(TEntity), out EntitySet set))
            {
                throw new InvalidOperationException("This EntityContainer does not contain an EntitySet of type '" + typeof(TEntity).Name + "'.");
            }
            return (EntitySet<TEntity>)set;
        }

        protected void CreateEntitySet<TEntity>(EntitySetOperations setOperations) where TEntity : Entity
        {
            this.sets.Add(typeof(TEntity), new EntitySet<TEntity> { operations = setOperations });
        }
    }

    public sealed class EntityQuery<TEntity> where TEntity : Entity
    {
        internal string queryName;

        internal bool hasSideEffects;
    }

    [DataContract(Name = "QueryResultOf{0}", Namespace = "DomainServices")]
    public sealed class QueryResult<T>
    {
        [DataMember]
        public List<T> RootResults { get; set; }
    }

    [DataContract(Namespace = "DomainServices")]
    public sealed class ChangeSetEntry
    {
        [DataMember]
        public Entity Entity { get; set; }

        [DataMember]
        public Entity OriginalEntity { get; set; }
    }

    public sealed class DomainServiceFault
    {
    }

    public sealed class RoundtripOriginalAttribute : Attribute
    {
    }

    public class OperationBase
    {
        public event EventHandler Completed;

        /// <summary>
        /// Raises Completed, on error too; nothing can mark an error handled, so it is then thrown on.
        /// </summary>
        internal void Complete(Exception error)
        {
            this.Completed?.Invoke(this, EventArgs.Empty);
            if (error != null)
            {
                throw error;
            }
        }
    }

    public sealed class LoadOperation<TEntity> : OperationBase where TEntity : Entity
    {
        public ObservableCollection<TEntity> Entities { get; } = new ObservableCollection<TEntity>();
    }

    public abstract class DomainContext
    {
        private readonly DomainClient domainClient;

        private EntityContainer entityContainer;

        protected DomainContext(DomainClient domainClient)
        {
            this.domainClient = domainClient;
        }

        protected EntityContainer EntityContainer
        {
            get
            {
                return this.entityContainer ??= this.CreateEntityContainer();
            }
        }

        /// <summary>
        /// Returns at once; the request runs later on the dispatcher, fills Entities and raises Completed.
        /// </summary>
        public LoadOperation<TEntity> Load<TEntity>(EntityQuery<TEntity> query) where TEntity : Entity
        {
            LoadOperation<TEntity> operation = new LoadOperation<TEntity>();
            Deployment.Current.Dispatcher.BeginInvoke(delegate
            {
                Exception error = null;
                try
                {
                    EntitySet set = this.EntityContainer.GetEntitySet<TEntity>();
                    QueryResult<TEntity> result = (QueryResult<TEntity>)this.domainClient.Invoke(query.queryName, query.hasSideEffects, null, this.EntityTypes);
                    foreach (TEntity entity in result.RootResults.Select(set.Merge).Distinct())
                    {
                        operation.Entities.Add(entity);
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
                operation.Complete(error);
            });
            return operation;
        }

        /// <summary>
        /// Sends the modified entities as updates, later on the dispatcher; after success they are unmodified.
        /// </summary>
        public void SubmitChanges()
        {
            List<Entity> changed = this.EntityContainer.sets.Values.SelectMany(s => s.entities.Values).Where(e => e.original != null).ToList();
            if (changed.Count == 0)
            {
                return;
            }
            Deployment.Current.Dispatcher.BeginInvoke(delegate
            {
                this.domainClient.Invoke("SubmitChanges", true, changed.Select(e => new ChangeSetEntry { Entity = e, OriginalEntity = e.original }).ToList(), this.EntityTypes);
                changed.ForEach(e => e.original = null);
            });
        }

        /// <summary>
        /// Checks the arguments against the validation attributes of the named method's parameters.
        /// </summary>
        protected void ValidateMethod(string methodName, IDictionary<string, object> parameters)
        {
            foreach (ParameterInfo parameter in this.GetType().GetMethod(methodName).GetParameters())
            {
                Validator.ValidateValue(parameters[parameter.Name], new ValidationContext(this) { MemberName = parameter.Name }, parameter.GetCustomAttributes<ValidationAttribute>());
            }
        }

        protected EntityQuery<TEntity> CreateQuery<TEntity>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable) where TEntity : Entity
        {
            return new EntityQuery<TEntity> { queryName = queryName, hasSideEffects = hasSideEffects };
        }

        protected abstract EntityContainer CreateEntityContainer();

        private IEnumerable<Type> EntityTypes
        {
            get
            {
                return this.EntityContainer.sets.Keys;
            }
        }
    }

    public abstract class DomainClient
    {
        internal abstract object Invoke(string operationName, bool hasSideEffects, object request, IEnumerable<Type> knownTypes);
    }

    /// <summary>
    /// Calls the operation at the service's address, resolved against the page's; the contract's Begin method gives
    /// the request's type and its End method the reply's. A call without side effects is a GET.
    /// </summary>
    public sealed class WebDomainClient<TContract> : DomainClient where TContract : class
    {
        private readonly Uri serviceUri;

        public WebDomainClient(Uri serviceUri)
        {
            this.serviceUri = serviceUri;
        }

        internal override object Invoke(string operationName, bool hasSideEffects, object request, IEnumerable<Type> knownTypes)
        {
            Uri uri = new Uri(new Uri(HtmlPage.Document.DocumentUri, this.serviceUri) + "/" + operationName);
            using (HttpClient http = new HttpClient())
            {
                HttpContent content = null;
                if (request != null)
                {
                    Type requestType = typeof(TContract).GetMethod("Begin" + operationName).GetParameters()[0].ParameterType;
                    MemoryStream body = new MemoryStream();
                    new DataContractSerializer(requestType, knownTypes).WriteObject(body, request);
                    content = new ByteArrayContent(body.ToArray());
                }
                HttpResponseMessage response = (hasSideEffects ? http.PostAsync(uri, content) : http.GetAsync(uri)).GetAwaiter().GetResult();
                response.EnsureSuccessStatusCode();
                Type replyType = typeof(TContract).GetMethod("End" + operationName).ReturnType;
                return new DataContractSerializer(replyType, knownTypes).ReadObject(response.Content.ReadAsStream());
            }
        }
    }
}

namespace System.ServiceModel.DomainServices.Client.ApplicationServices
{
    public abstract class WebContextBase
    {
        /// <summary>
        /// The context that the application registered among its lifetime objects.
        /// </summary>
        public static WebContextBase Current
        {
            get
            {
                return Application.Current.ApplicationLifetimeObjects.OfType<WebContextBase>().First();
            }
        }
    }
}
