/*
 * Lists the results of a key check, and the TypeIdentifier attribute makes the runtime treat this
 * enum as equivalent to the COM library's e_KeyValidation.
 */
namespace SKSharedObjectsLib {
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifierAttribute("f3efdc0c-dff0-42ac-9458-d320eaf11d02", "SKSharedObjectsLib.e_KeyValidation")]
    public enum e_KeyValidation {
        
        e_KeyOk = 0,
        
        e_KeyWrong = 1,
        
        e_VersionWrong = 2,
        
        e_ProductIdWrong = 4,
    }
}
