/*
 * Command that asks the shared archive to remove the controllers it regards as deletable.
 */
using System;

namespace Evberen.Netmanage.Core.Commands
{
    [Serializable]
    public class RemoveDeletableControllerCommand : INetmanageCommand
    {
        public void Execute()
        {
            NetmangeCommandSingletons.CoreEntry.ControllersDataArchive.RemoveDeletableController();
        }
    }
}
