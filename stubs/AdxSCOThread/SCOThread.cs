// Stand-in for the licensing object: it always refuses (not registered, not activated, no trial days, every key refused).
namespace AdxSCOThread
{
    public interface IAdxSCOThread
    {
        bool Property3 { get; }
        bool Property4 { get; }
        string Property5 { get; }
        string Property6 { get; }
        int Property7 { get; }
        void Method1(string productPath, string productCode);
        bool Method2(string productName, string helpFile, string hostName);
        void Method3();
        void Method5(string id, out object value);
    }

    public interface SCOThread : IAdxSCOThread
    {
    }

    public class SCOThreadClass : SCOThread
    {
        // Registered.
        public bool Property3
        {
            get { return false; }
        }

        // Activated.
        public bool Property4
        {
            get { return false; }
        }

        public string Property5
        {
            get { return string.Empty; }
        }

        public string Property6
        {
            get { return string.Empty; }
        }

        // Trial days left.
        public int Property7
        {
            get { return 0; }
        }

        public void Method1(string productPath, string productCode)
        {
        }

        // Key entry: every key is refused.
        public bool Method2(string productName, string helpFile, string hostName)
        {
            return false;
        }

        public void Method3()
        {
        }

        public void Method5(string id, out object value)
        {
            value = string.Empty;
        }
    }
}
