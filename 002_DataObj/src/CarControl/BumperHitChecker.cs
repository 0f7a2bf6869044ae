namespace CarControl
{
    /// <summary>
    /// Fender guard pickup: each charge turns one crash into knocking the traffic car away, without
    /// losing speed. The default checker comes back when the charges are spent.
    /// </summary>
    class BumperHitChecker : DynamicHitChecker
    {
        int _charges;

        public BumperHitChecker()
            : base()
        {
            _level = Level_Bump;
        }

        public void AddBumper(int n)
        {
            _charges += n;
            ChangeChecker();
        }

        public override bool IsEnable()
        {
            return _charges > 0;
        }

        protected override void OnHit(NpcCarControler car)
        {
            car.HitFly();
            if (--_charges < 1)
            {
                _charges = 0;
                Player.DynamicHitChecker = DefaultChecker;
            }
        }
    }
}
