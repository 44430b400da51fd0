/*
 * Command that removes controllers from the shared archive, either by one ID or by a numeric
 * removal mode, depending on which constructor built it.
 */
using System;

namespace Evberen.Netmanage.Core.Commands
{
    [Serializable]
    public class RemoveControllerCommand : INetmanageCommand
    {
        private readonly string id;
        /// <summary>
        /// Set only by the int constructor; it stays 0 when the command is built with an ID.
        /// </summary>
        private readonly int removeMode;

        public RemoveControllerCommand( string id )
        {
            if(string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id", "'id' cannot be null or empty.");
            }
            this.id = id;
        }

        public RemoveControllerCommand(int removeMode)
        {
            this.removeMode = removeMode;
        }

        public void Execute()
        {
            // id is non-null only after the string constructor, which rejects null and empty IDs,
            // so this check selects the removal that matches the constructor used.
            if (id != null)
            {
                NetmangeCommandSingletons.CoreEntry.ControllersDataArchive.RemoveController(this.id);
            }
            else
            {
                NetmangeCommandSingletons.CoreEntry.ControllersDataArchive.RemoveController(this.removeMode);
            }
        }
    }
}
