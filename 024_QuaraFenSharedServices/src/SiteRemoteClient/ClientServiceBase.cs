/*
 * Wraps a WCF channel to a named-pipe service contract IFace and opens it on construction. The
 * channel is recreated whenever Face is read while the channel is missing, faulted, closing or
 * closed. Construction errors are only traced, so an instance can exist without a working channel.
 * Subclasses may configure the channel factory in PrepareChannelFactory, which runs before the
 * first channel is created.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using QuaraFen.Shared.Logger;
using QuaraFen.Shared.Services.Web;
using QuaraFen.Shared.Services.Scripting;

namespace QuaraFen.Shared.Services.SiteRemoteClient
{
    public class ClientServiceBase<IFace> : IDisposable where IFace : class
    {
        protected static NetNamedPipeBinding DefaultBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
        protected static EndpointAddress DefaultEndpointAddress = new EndpointAddress("net.pipe://localhost/SrcService/General/" + typeof(IFace).Name);
         
        protected IFace face;
        EndpointAddress endpointAddress;
        protected ChannelFactory<IFace> channelFactory;
        
        public ClientServiceBase() : this(DefaultEndpointAddress)
        {
        }

        public ClientServiceBase(EndpointAddress endpointAddress)
        {
            this.endpointAddress = endpointAddress;
            try
            {
                channelFactory = new ChannelFactory<IFace>(DefaultBinding, endpointAddress);
                PrepareChannelFactory();
                Open();
            }
            catch(Exception e)
            {
                Trace.TraceError(e.Message);
            }
        }
        public void Close()
        {
            try
            {
                if (Channel != null && Channel.State != CommunicationState.Closed)
                {
                    Channel.Close();
                }
            }
            catch (CommunicationException)
            {
                // A channel that fails to close gracefully is aborted; any other exception is
                // ignored, and face is cleared in every case.
                Channel.Abort();
            }
            catch
            {
            }
            face = null;
        }

        public IFace Face
        {
            get
            {
                // When reopening fails, EnsureValid only traces the error, and face stays null
                // after Close, so callers can receive null.
                EnsureValid();
                return face;
            }
        }

        void Open()
        {
            Close();
            face = channelFactory.CreateChannel();
        }

        IChannel Channel
        {
            get { return face as IChannel; }
        }

        CommunicationState State
        {
            get
            {
                // A missing channel reports Faulted, so IsValid is false and EnsureValid creates a
                // new one.
                return face == null ? CommunicationState.Faulted : Channel.State;
            }
        }

        protected virtual void PrepareChannelFactory()
        {
        }

        protected bool IsValid
        {
            get
            {
                var state = State;
                return state != CommunicationState.Faulted && state != CommunicationState.Closed && state != CommunicationState.Closing;
            }
        }

        protected bool EnsureValid()
        {
            if (IsValid)
                return true;
            try
            {
                Open();
                return true;
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
                return false;
            }
        }

        public void Dispose()
        {
            try
            {
                Close();

                // The factory gets five seconds to close; if this or Close throws, the references
                // are dropped instead.
                channelFactory.Close(TimeSpan.FromSeconds(5));
            }
            catch
            {
                channelFactory = null;
                face = null;
            }
        }
    }
}
