/*
 * Gathers modifications between a begin call and a send call, then pushes them to the user
 * interface as one ModificationsData.
 */
using System.Collections.Generic;

using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;

namespace Telerik.JustCode.Formatter
{
    internal class ModificationsHelper
    {
        private readonly Model model;

        private List<IModification> modifications;

        private List<string> warnings;

        public ModificationsHelper(Model model)
        {
            this.model = model;
        }

        /// <summary>
        /// Each read wraps the current lists in a new ModificationsData.
        /// </summary>
        public ModificationsData Modifications
        {
            get
            {
                return new ModificationsData(modifications, warnings);
            }
        }

        public virtual void BeginModifications()
        {
            this.BeginModifications(false);
        }

        /// <summary>
        /// Announces the start with an empty ModificationsData that carries the cancel flag, then
        /// creates fresh lists; this must run before Add, which appends to the list made here.
        /// </summary>
        public virtual void BeginModifications(bool cancelable)
        {
            this.model.userinterface.SendUserData(new ModificationsData() { Cancelable = cancelable });

            this.warnings = new List<string>();
            this.modifications = new List<IModification>();
        }

        public virtual void SendModifications()
        {
            // If the command may stop, nothing is sent and the collected list is kept.
            if (this.model.stopcallback.MayStopCommand())
            {
                return;
            }

            // Sends the changes as non-cancelable, then clears the list, so BeginModifications
            // must run again before any further Add.
            ModificationsData data = this.Modifications;
            data.Cancelable = false;

            this.model.userinterface.SendUserData(data);

            this.modifications = null;
        }

        public virtual void Add(IEnumerable<IModification> modificationsToAdd)
        {
            this.modifications.AddRange(modificationsToAdd);
        }
    }
}
