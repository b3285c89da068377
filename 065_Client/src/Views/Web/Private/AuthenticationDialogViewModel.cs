/*
 * Holds the user name, password, host and realm for an authentication dialog and builds its prompt
 * text from the host and realm.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Client.Properties;
using CA.Core.Properties;

namespace Client.Views.Web.Private
{
  public class AuthenticationDialogViewModel : DialogViewModelBase
  {
    public string UserName
    {
      get 
      {
        return Get<string>(); 
      }
      set 
      { 
        Set(value); 
      }
    }

    public string Password
    {
      get 
      {
        return Get<string>(); 
      }
      set 
      { 
        Set(value); 
      }
    }

    public string Host
    {
      get
      {
        return Get<string>();
      }
      set
      {
        Set(value);
        // Message is computed, so a change notification is raised for it by hand. This lets a
        // bound view show the new host or realm.
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Message)));
      }
    }

    public string Realm
    {
      get
      {
        return Get<string>();
      }
      set
      {
        Set(value);
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Message)));
      }
    }

    public string Message => Resources.AuthenticationDialogViewModel_Message.FormatUI(Host, Realm);
  }
}
