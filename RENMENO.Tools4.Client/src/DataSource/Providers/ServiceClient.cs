/*
 * Generic WCF client that makes ClientBase's protected Channel public. It is built from an
 * endpoint configuration name and a remote address.
 */
using System;
using System.ServiceModel;

namespace RENMENO.Tools4.Client.DataSource.Providers {
  public class ServiceClient<TChannel> : ClientBase<TChannel> where TChannel : class {
    public TChannel Channel {
      get { return base.Channel; }
    }

    public ServiceClient(String endpointConfigurationName, EndpointAddress remoteAddress)
      : base(endpointConfigurationName, remoteAddress) {
    }
  }
}
