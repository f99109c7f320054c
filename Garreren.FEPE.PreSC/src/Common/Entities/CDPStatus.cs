/*
 * A serializable entity holding one status record: a document identifier string, an integer status
 * and the DateTime of that status's update, each exposed as a plain get/set property with no
 * checks.
 */
using System;
using Common.Entities.Base;

namespace Common.Entities
{
    [Serializable]
    public class CDPStatus : Entity
    {
        #region Attributes

        private string idDocto;
        private int status;
        private DateTime updateStatus;
        #endregion

        #region Public Properties

        public string IdDocto
        {
            get
            {
                return this.idDocto;
            }
            set
            {
                this.idDocto = value;
            }
        }
        public int Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }
            public DateTime UpdateStatus
        {
            get
            {
                return this.updateStatus;
            }
            set
            {
                this.updateStatus = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Leaves idDocto null, status 0 and updateStatus at DateTime.MinValue until the properties
        /// are set.
        /// </summary>
        public CDPStatus()
        {
        }

        /// <summary>
        /// Stores the three arguments as given, so a null idDocto is kept.
        /// </summary>
        public CDPStatus(string idDocto,int status, DateTime updateStatus)
        {
            this.idDocto = idDocto;
            this.status = status;
            this.updateStatus = updateStatus;
        }
        #endregion
    }
}
