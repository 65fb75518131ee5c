using System.ComponentModel;

namespace ElleLin.Backend
{
  /// <summary>
  /// The player's account on the game server: user id and PIN. Each setter raises
  /// PropertyChanged only when the stored value changes.
  /// </summary>
  public class BackendUser : INotifyPropertyChanged
  {
    private string _userId;
    private int? _currentPin;

    public string UserId
    {
      get => _userId;
      set
      {
        if (_userId == value)
          return;

        _userId = value;
        NotifyPropertyChanged(nameof(UserId));
      }
    }

    public int? CurrentPin
    {
      get => _currentPin;
      set
      {
        if (_currentPin == value)
          return;

        _currentPin = value;
        NotifyPropertyChanged(nameof(CurrentPin));
      }
    }

    /// <summary>
    /// True once both the id and the PIN are known, so the user can sign in.
    /// </summary>
    public bool IsInitialized => !string.IsNullOrEmpty(_userId) && _currentPin.HasValue;

    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
