/*
 * Defines the response side. Response carries the id, an error and completion state; Response<T>
 * adds a typed result; Error converts exceptions to and from a serializable form. RPCHost fills a
 * pending Response<T> in place and fires OnCompleted, which RPCProxy waits on.
 */
using System;
using System.Runtime.Serialization;

namespace JsonRPC
{
    [DataContract]
    public class Response<T> : Response
    {
        public Response()
        {
        }
        
        public Response( T value )
        {
            Result = value ;
        }

        public static explicit operator Response<T>( T b )
        {
            return new Response<T>( b );
        }

        /// <summary>
        /// Reads Result as it stands, so on a response that has not completed yet this gives the
        /// default of T.
        /// </summary>
        public static implicit operator T( Response<T> response )
        {
            return response.Result;
        }

        [DataMember( Name="result", Order = 0 )]
	    public T Result { get; set; }

        /// <summary>
        /// Lets RPCHost and RPCProxy copy and return the result without knowing T.
        /// </summary>
        public override object RawResult
        {
            get { return Result; }
            // The cast throws InvalidCastException if the value does not match T; null (a failed
            // call) gives the default of T.
            set { Result = value == null ? default( T ) : (T) value; }
        }

    }

    public static class ObjectResponseExtensions
    {
        public static Response<T> ToResponse<T>( this T instance )
        {
            return new Response<T>( instance ); // Don't use implicit cast.
        }
    }

    [DataContract]
    public abstract class Response : JsonRPCId
    {
	    [DataMember( Name="error", Order = 1 )]
	    public Error Error { get; set; }

        public abstract object RawResult { get; set; }

        /// <summary>
        /// IsCompleted and OnCompleted carry no DataMember, so they stay local and are not sent in
        /// JSON.
        /// </summary>
        public bool IsCompleted;

        public Action<Response> OnCompleted;

        internal string ToJsonString( RPCHost host )
        {
            return host.ToJsonString( this );
        }

        /// <summary>
        /// Callbacks run on the thread that calls this, which in RPCHost is a task thread or the
        /// disconnect handler.
        /// </summary>
        internal void FireOnCompleted()
        {
            if (OnCompleted != null)
            {
                OnCompleted(this);
            }
        }
    }

    [DataContract]
    public class Error
    {
        public Error()
        {
        }

        public Error( Exception exception )
        {
            Message = exception.Message;
            Type = exception.GetType().Name;
            
            // Order matters for derived types. ArgumentNullException passes the first test and
            // becomes ArgumentInvalid, and ObjectDisposedException derives from
            // InvalidOperationException, so it becomes OperationFailed.
            if (exception is ArgumentException)
            {
                ErrorId = JsonRPCErrorId.ArgumentInvalid;
            }
            else if (exception is InvalidOperationException)
            {
                ErrorId = JsonRPCErrorId.OperationFailed;
            }
            else if (exception is NotImplementedException)
            {
                ErrorId = JsonRPCErrorId.MethodOrInterfaceNotFound;
            }
            else if (exception is SerializationException)
            {
                ErrorId = JsonRPCErrorId.SerializationFailed;
            }
            else
            {
                ErrorId = JsonRPCErrorId.Unknown;
            }
        }

	    [DataMember( Name="id", Order=0 )]
        public JsonRPCErrorId ErrorId { get; set; }
	    [DataMember( Name="type", Order=1 )]
        public string Type { get; set; }
	    [DataMember( Name="message", Order=2 )]
        public string Message { get; set; }

        internal Exception ToException()
        {
            // Only ErrorId and Message are used, so the rebuilt exception is the base type of its
            // group: an ArgumentNullException sent from the far side comes back as an
            // ArgumentException.
            switch( ErrorId )
            {
                case JsonRPCErrorId.ArgumentInvalid:
                    return new ArgumentException( Message );
                case JsonRPCErrorId.OperationFailed:
                    return new InvalidOperationException( Message );
                case JsonRPCErrorId.MethodOrInterfaceNotFound:
                    return new NotImplementedException( Message );
                case JsonRPCErrorId.SerializationFailed:
                    return new SerializationException( Message );
                default:
                    return new Exception( Message );
            }
        }

        internal string ToJsonString( RPCHost host )
        {
            return host.ToJsonString( this );
        }

    }
}
