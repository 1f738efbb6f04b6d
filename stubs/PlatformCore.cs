// Plain stand-in for Oculus sign-in (OculusStudios.Platform.Core): DummyPlatform gives the token it was created with.
using System.Threading.Tasks;

namespace OculusStudios.Platform.Core {
  public interface IPlatformUser {
    Task<string> GetXPlatformAccessTokenAsync(bool forceRefresh);
  }

  public interface IPlatform {
    IPlatformUser user { get; }
  }

  public class DummyPlatform : IPlatform, IPlatformUser {
    readonly string _accessToken;

    public IPlatformUser user {
      get {
        return this;
      }
    }

    public DummyPlatform(string accessToken) {
      _accessToken = accessToken;
    }

    public Task<string> GetXPlatformAccessTokenAsync(bool forceRefresh) {
      return Task.FromResult(_accessToken);
    }
  }
}
