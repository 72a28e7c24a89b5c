namespace JalneTia
{
    /// <summary>
    /// An A/B test and the group of it that the login is in.
    /// </summary>
    public class TestGroup
    {
        public string Test { get; set; }
        public int Group { get; set; }

        public TestGroup()
        {
        }

        public TestGroup(string test, int group)
        {
            Test = test;
            Group = group;
        }

        public bool IsAssignedTo(string test) => string.Equals(Test, test, StringComparison.OrdinalIgnoreCase);
    }
}
