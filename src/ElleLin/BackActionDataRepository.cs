namespace ElleLin
{
    /// <summary>
    /// Holds one BackActionData created on construction; Data always returns that same instance.
    /// </summary>
    public class BackActionDataRepository
    {
        private BackActionData _data;

        public BackActionDataRepository()
        {
            _data = new BackActionData();
        }

        public BackActionData Data => _data;
    }
}
