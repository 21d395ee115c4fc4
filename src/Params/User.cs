namespace Alpha_Build.Params
{
    /// <summary>
    /// The user record the local service stores.
    /// </summary>
    public class User
    {
        public string machine;
        public string name;
        public string type;
    }
}
