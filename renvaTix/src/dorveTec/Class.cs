
/*
 * Static pair of calls that run Module.__crt_dll_initialize and Module.__crt_dll_terminate; the
 * private constructor blocks instances.
 */
namespace dorveTec
{
    public class Class
    {
        private Class() { }

        public static void InitCRT()
        {
            Module.__crt_dll_initialize();
        }
        public static void TermCRT()
        {
            Module.__crt_dll_terminate();
        }

    }
}
