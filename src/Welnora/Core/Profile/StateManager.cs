namespace Welnora.Core.Profile
{
    /// <summary>
    /// Base of the classes that read and change one part of the profile and save it after each
    /// change.
    /// </summary>
    public abstract class StateManager
    {
        protected readonly UserProfile _userProfile;

        protected StateManager(UserProfile userProfile)
        {
            _userProfile = userProfile;
        }

        protected abstract void SaveState();
    }
}
