/*
 * Gives engine data a Guid identity plus two flags that say whether the data may be sent
 * repeatedly and whether it may be sent after a command. Equality and hashing use only the Guid.
 * Copies made with the copying constructor therefore count as the same data, while two
 * independently created instances differ even when their contents match.
 */
using System;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.CommonLanguageModel
{
    [DataContract]
    public abstract class ContinuableEngineDataBase : IContinuableEngineData, IEngineData
    {
        /// <summary>
        /// The initializer runs in every constructor, and the copying constructor then overwrites
        /// the value with the source's id. DataContract deserialization does not run initializers,
        /// but it restores the value because the field is a data member.
        /// </summary>
        [DataMember]
        Guid id = Guid.NewGuid();
        [DataMember]
        private bool canBeSendRepeatedly;
        [DataMember]
        private bool canBeSendAfterCommand;

        public ContinuableEngineDataBase() : this(false, false) { }

        public ContinuableEngineDataBase(bool canBeSendRepeatedly, bool canBeSendAfterCommand)
        {
            this.canBeSendRepeatedly = canBeSendRepeatedly;
            this.canBeSendAfterCommand = canBeSendAfterCommand;
        }

        public ContinuableEngineDataBase(ContinuableEngineDataBase data) :
            this(data.canBeSendRepeatedly, data.canBeSendAfterCommand)
        {
            this.id = data.id;
        }

        public bool CanBeSendAfterCommand
        {
            get { return this.canBeSendAfterCommand; }
        }

        public bool CanBeSendRepeatedly
        {
            get { return this.canBeSendRepeatedly; }
        }

        #region equality
        public bool Equals(IContinuableEngineData other)
        {
            if (object.ReferenceEquals(this, other)) return true;
            if (other == null) return false;
            // Any subclass qualifies, so objects of different derived types are equal when they
            // carry the same id.
            if (!(other is ContinuableEngineDataBase)) return false;

            return ((ContinuableEngineDataBase)other).id.Equals(this.id);
        }

        public override int GetHashCode()
        {
            return this.id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IContinuableEngineData);
        }

        public override string ToString()
        {
            return this.GetType().FullName + ":" + this.id.ToString();
        }
        #endregion
    }
}
