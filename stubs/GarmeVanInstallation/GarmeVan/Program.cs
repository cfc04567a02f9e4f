// Stand-in for the kiosk program (GarmeVan runtime), which is not in the repository: it carries
// the kiosk's version in its file version and does nothing else.
using System;

namespace GarmeVan
{
    static class Program
    {
        static int Main()
        {
            Console.Error.WriteLine("GarmeVan.exe of the sample installation: a stand-in for the kiosk program.");
            return 1;
        }
    }
}
