// An action the content details offer to their view (show all of a family type, back to all the content's types):
// the command that does it.
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class CommandAction
    {
        public CommandAction(ICommand command)
        {
            Command = command;
        }

        public ICommand Command { get; }
    }
}
