/*
 * Client-side entity for one customer row joined with its address, sent and received under the
 * data contract. Each setter follows one pattern: skip unchanged values, announce the change,
 * validate, store and announce again. CustomerID is the key: GetIdentity returns it, so the entity
 * set tells instances apart by that value alone.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.ServiceModel.DomainServices.Client;

namespace AdventureWorksSL.Web
{
    /// <summary>
    /// The contract namespace must match the one the service serializes with, or members will not
    /// map on load or submit.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/AdventureWorksSL.Web")]
    public sealed class CustomerPresentationModel : Entity
    {
        private int _addressID;
        
        private string _addressLine1;
        
        private string _addressLine2;
        
        private DateTime _addressModifiedDate;
        
        private string _city;
        
        private int _customerID;
        
        private DateTime _customerModifiedDate;
        
        private string _emailAddress;
        
        private string _firstName;
        
        private string _lastName;
        
        private string _phone;
        
        private string _postalCode;
        
        private string _stateProvince;

        public CustomerPresentationModel()
        {
        }

        [DataMember()]
        public int AddressID
        {
            get
            {
                return this._addressID;
            }
            set
            {
                // The inequality check makes a repeated assignment a no-op. For example, setting
                // AddressID to 5 when it already holds 5 raises no events and runs no validation.
                if ((this._addressID != value))
                {
                    // Announcing the change before the write lets change tracking record the
                    // original value and mark the entity modified.
                    this.RaiseDataMemberChanging("AddressID");
                    // Validation runs against the incoming value before the field is written.
                    this.ValidateProperty("AddressID", value);
                    this._addressID = value;
                    // The paired Changed call completes the notification, so bound controls
                    // refresh and the entity reports itself as changed.
                    this.RaiseDataMemberChanged("AddressID");
                }
            }
        }
        
        [DataMember()]
        public string AddressLine1
        {
            get
            {
                return this._addressLine1;
            }
            set
            {
                if ((this._addressLine1 != value))
                {
                    this.RaiseDataMemberChanging("AddressLine1");
                    this.ValidateProperty("AddressLine1", value);
                    this._addressLine1 = value;
                    this.RaiseDataMemberChanged("AddressLine1");
                }
            }
        }
        
        [DataMember()]
        public string AddressLine2
        {
            get
            {
                return this._addressLine2;
            }
            set
            {
                if ((this._addressLine2 != value))
                {
                    this.RaiseDataMemberChanging("AddressLine2");
                    this.ValidateProperty("AddressLine2", value);
                    this._addressLine2 = value;
                    this.RaiseDataMemberChanged("AddressLine2");
                }
            }
        }
        
        [DataMember()]
        public DateTime AddressModifiedDate
        {
            get
            {
                return this._addressModifiedDate;
            }
            set
            {
                // DateTime inequality compares ticks only, so a value with the same ticks but a
                // different Kind counts as unchanged and is not stored.
                if ((this._addressModifiedDate != value))
                {
                    this.RaiseDataMemberChanging("AddressModifiedDate");
                    this.ValidateProperty("AddressModifiedDate", value);
                    this._addressModifiedDate = value;
                    this.RaiseDataMemberChanged("AddressModifiedDate");
                }
            }
        }
        
        [DataMember()]
        public string City
        {
            get
            {
                return this._city;
            }
            set
            {
                // String != compares text, not references: assigning a new string "Seattle" over
                // an existing "Seattle" is skipped.
                if ((this._city != value))
                {
                    this.RaiseDataMemberChanging("City");
                    this.ValidateProperty("City", value);
                    this._city = value;
                    this.RaiseDataMemberChanged("City");
                }
            }
        }
        
        /// <summary>
        /// This is the entity key. It may be given a value only when the entity is first populated,
        /// and its original value is sent back with submitted changes.
        /// </summary>
        [DataMember()]
        [KeyAttribute()]
        [Editable(false, AllowInitialValue=true)]
        [RoundtripOriginal()]
        public int CustomerID
        {
            get
            {
                return this._customerID;
            }
            set
            {
                if ((this._customerID != value))
                {
                    // Unlike the other members, the key raises only a plain property-change
                    // notification and no Changing call, so a new value here is not recorded as a
                    // tracked edit.
                    this.ValidateProperty("CustomerID", value);
                    this._customerID = value;
                    this.RaisePropertyChanged("CustomerID");
                }
            }
        }
        
        [DataMember()]
        public DateTime CustomerModifiedDate
        {
            get
            {
                return this._customerModifiedDate;
            }
            set
            {
                if ((this._customerModifiedDate != value))
                {
                    this.RaiseDataMemberChanging("CustomerModifiedDate");
                    this.ValidateProperty("CustomerModifiedDate", value);
                    this._customerModifiedDate = value;
                    this.RaiseDataMemberChanged("CustomerModifiedDate");
                }
            }
        }
        
        [DataMember()]
        public string EmailAddress
        {
            get
            {
                return this._emailAddress;
            }
            set
            {
                if ((this._emailAddress != value))
                {
                    this.RaiseDataMemberChanging("EmailAddress");
                    this.ValidateProperty("EmailAddress", value);
                    this._emailAddress = value;
                    this.RaiseDataMemberChanged("EmailAddress");
                }
            }
        }
        
        [DataMember()]
        public string FirstName
        {
            get
            {
                return this._firstName;
            }
            set
            {
                if ((this._firstName != value))
                {
                    this.RaiseDataMemberChanging("FirstName");
                    this.ValidateProperty("FirstName", value);
                    this._firstName = value;
                    this.RaiseDataMemberChanged("FirstName");
                }
            }
        }
        
        [DataMember()]
        public string LastName
        {
            get
            {
                return this._lastName;
            }
            set
            {
                if ((this._lastName != value))
                {
                    this.RaiseDataMemberChanging("LastName");
                    this.ValidateProperty("LastName", value);
                    this._lastName = value;
                    this.RaiseDataMemberChanged("LastName");
                }
            }
        }
        
        [DataMember()]
        public string Phone
        {
            get
            {
                return this._phone;
            }
            set
            {
                if ((this._phone != value))
                {
                    this.RaiseDataMemberChanging("Phone");
                    this.ValidateProperty("Phone", value);
                    this._phone = value;
                    this.RaiseDataMemberChanged("Phone");
                }
            }
        }
        
        [DataMember()]
        public string PostalCode
        {
            get
            {
                return this._postalCode;
            }
            set
            {
                if ((this._postalCode != value))
                {
                    this.RaiseDataMemberChanging("PostalCode");
                    this.ValidateProperty("PostalCode", value);
                    this._postalCode = value;
                    this.RaiseDataMemberChanged("PostalCode");
                }
            }
        }
        
        [DataMember()]
        public string StateProvince
        {
            get
            {
                return this._stateProvince;
            }
            set
            {
                if ((this._stateProvince != value))
                {
                    this.RaiseDataMemberChanging("StateProvince");
                    this.ValidateProperty("StateProvince", value);
                    this._stateProvince = value;
                    this.RaiseDataMemberChanged("StateProvince");
                }
            }
        }
        
        /// <summary>
        /// Returns the identity of the entity.  It is represented below by 1 or more key
        /// member values.  Because this value must uniquely identify the entity, it should
        /// not be modified after initial creation.  Entities are loaded using an identical
        /// representation of identity, which can be retrieved by calling the GetIdentity()
        /// method.
        /// </summary>
        public override object GetIdentity()
        {
            // The key alone is the identity: two instances with the same CustomerID, for example
            // 29485, are treated as the same entity, so the key must not change after the entity
            // is loaded.
            return this._customerID;
        }
    }
}
