/*
 * Client-side model of a video view, holding a token and a name that are both set once at
 * construction. Instances compare by value, so views with equal token and name are equal and hash
 * alike; InvalidResultsDialog relies on this to match cameras.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.CameraConfiguration;

public class VideoView : Notifier
{
    public VideoView(string token, string name)
    {
        Parameter.RequiresNotNull(token);
        Parameter.RequiresNotNull(name);

        Token = token;
        Name = name;
    }

    public string Token
    {
        get => Get<string>();
        private set => this.Set(value);
    }

    public string Name
    {
        get => Get<string>();
        private set => this.Set(value);
    }

    public override bool Equals(object obj)
    {
        if (obj is not VideoView view)
        {
            return false;
        }

        return (Token == view.Token) && (Name == view.Name);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Token, Name);
    }
}
