/*
 * Declares a parameterless action that callers run through Execute.
 */
namespace Dralevio.Longinus.ConfigEditor.Common
{
    interface ICommand
    {
        void Execute();
    }
}
