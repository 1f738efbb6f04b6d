// Plain stand-in for Meta's GraphQL client (OculusStudios.GraphQL.Client): it keeps what it is handed and sends no request.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OculusStudios.GraphQL.ClientInterface;

namespace OculusStudios.GraphQL.Client {
  public class GraphQLClient : IGraphQLClient {
    public int requestTimeoutMs { get; }
    public string endpoint { get; private set; }
    public string accessToken { get; private set; }
    public Dictionary<string, string> customAppHeaders { get; private set; }
    public IGraphQLClientEvents events { get; private set; }
    public bool isOnline { get; private set; }
    public float updatedTime { get; private set; }

    public GraphQLClient(int requestTimeoutMsOverride) {
      requestTimeoutMs = requestTimeoutMsOverride;
    }

    public void Initialize(string endpoint, string accessToken, Dictionary<string, string> customAppHeaders, IGraphQLClientEvents logger) {
      this.endpoint = endpoint;
      this.accessToken = accessToken;
      this.customAppHeaders = customAppHeaders;
      events = logger;
    }

    public void SetCustomAppHeaders(Dictionary<string, string> customAppHeaders) {
      this.customAppHeaders = customAppHeaders;
    }

    public void OnApplicationResumed() { }

    public void OnApplicationSuspended() { }

    public void PauseRequestQueue() { }

    public void ResumeRequestQueue() { }

    public void SetApplicationOffline() {
      isOnline = false;
    }

    public void SetApplicationOnline() {
      isOnline = true;
    }

    public Task ResetRequestForUserInitiatedRetryAsync(Request request) {
      throw new NotSupportedException();
    }

    public void Update(float deltaTime) {
      updatedTime += deltaTime;
    }

    public Task<TDomainModel> Query<TDomainModel>(IQueryRequest request) where TDomainModel : class, IGraphQLModel {
      throw new NotSupportedException();
    }

    public Task<TViewModel> Query<TDomainModel, TViewModel>(IQueryRequest request) where TDomainModel : class, IGraphQLModel where TViewModel : class {
      throw new NotSupportedException();
    }

    public Task<TDomainModel> Mutate<TDomainModel>(IMutationRequest request) where TDomainModel : class, IGraphQLModel {
      throw new NotSupportedException();
    }

    public Task<TViewModel> Mutate<TDomainModel, TViewModel>(IMutationRequest request) where TDomainModel : class, IGraphQLModel where TViewModel : class {
      throw new NotSupportedException();
    }
  }
}
