// Replacement for the maker's A/B test (Acme.AbTest): no test is running, every player is in the default group 0.
namespace Acme.AbTest
{
    public class AbTestManager
    {
        public bool IsActive => false;

        public int Group => 0;
    }
}
