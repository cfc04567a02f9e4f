/*
 * Wraps a COM object as a command that is run by invoking its default member, with any arguments
 * passed through. The COM reference is released on Dispose, on finalization, or after a COM
 * failure during a call. A null object gives a command that does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Dralevio.Client.Configuration.GarmeVan
{
    /// <summary>
    /// Represents a command that can be executed.
    /// </summary>
    internal class ComObjectCommand : ICommand, IDisposable
    {
        private const string MemberName = "";

        internal ComObjectCommand(object comObject)
        {
            // Null is accepted and yields a no-op command; only non-COM objects are rejected.
            if (comObject != null && !Marshal.IsComObject(comObject))
            {
                throw new System.ArgumentException("COM object is expected");
            }
            this.ComObject = comObject;
        }

        ~ComObjectCommand()
        {
            this.Dispose();
        }

        internal object ComObject { get; private set; }

        /// <summary>
        /// Executes this command
        /// </summary>
        public void Execute()
        {
            this.Execute(null);
        }

        /// <summary>
        /// Executes this command with specified arguments
        /// </summary>
        /// <param name="args">Arguments</param>
        public void Execute(params object[] args)
        {
            if (this.ComObject == null)
            {
                // Covers both a null object and one already released by Dispose.
                return;
            }

            Type type = this.ComObject.GetType();
            try
            {
                // Invoking default member is the same as calling INVOKE_FUNC
                type.InvokeMember(ComObjectCommand.MemberName, System.Reflection.BindingFlags.InvokeMethod, null, this.ComObject, args);
            }
            catch (Exception ex)
            {
                // Reflection may throw the COMException directly or wrap it as the inner
                // exception.
                COMException cex = ex as COMException ?? ex.InnerException as COMException;
                if (cex != null)
                {
                    // A COM failure releases the object, so later Execute calls return at once;
                    // the exception is still rethrown.
                    this.Dispose();
                }
                throw;
            }
        }

        public void Dispose()
        {
            if (this.ComObject == null)
            {
                return;
            }

            Marshal.FinalReleaseComObject(this.ComObject);
            // Clearing the reference makes a repeated Dispose return early.
            this.ComObject = null;
            GC.SuppressFinalize(this);            
        }
    }
}
