/// <summary>
/// Abstract per-platform contract for per-frame updates, user setup, usernames by index, and the
/// current language from a mapping that subclasses fill.
/// </summary>
public abstract class PlatformManager
{
        #region Public Methods
        public abstract void Update();

        public abstract void InitializeUser(int user);

        public abstract string GetUsername(int user);

        public abstract Language GetLanguage();

        #endregion

        #region Protected Methods

        protected abstract void InitializeLanguageMapping();

        #endregion
}
