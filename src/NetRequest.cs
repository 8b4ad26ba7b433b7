/*
 * Holds the data for one network request and a typed result. NetRequest stores the request text,
 * the retry count and delay, and whether to encrypt the request and decrypt the reply.
 * NetResponse<T> holds a message, a success flag and a typed body, and is built through Error or
 * Success.
 */
using UnityEngine;

public class NetRequest {
    public string request {
        get;
        private set;
    }
    public int tryToSendNumber {
        get;
        private set;
    }
    public float delayBeforeNextTry {
        get;
        private set;
    }
    public bool encriptRequest {
        get;
        private set;
    }
    public bool decriptResponse {
        get;
        private set;
    }

    /// <summary>
    /// Without an attempt count, tryToSendNumber is int.MaxValue, so the request retries
    /// practically without limit.
    /// </summary>
    public NetRequest(string request, float delayBeforeNextTry, bool encriptRequest = true, bool decriptResponse = true) {
        this.request = request;
        this.delayBeforeNextTry = delayBeforeNextTry;
        this.encriptRequest = encriptRequest;
        this.decriptResponse = decriptResponse;
        this.tryToSendNumber = int.MaxValue;
    }

    /// <summary>
    /// Fixed-count version; encryption and decryption both default to true.
    /// </summary>
    public NetRequest(string request, int tryToSendNumber, float delayBeforeNextTry, bool encriptRequest = true, bool decriptResponse = true) {
        this.request = request;
        this.tryToSendNumber = tryToSendNumber;
        this.delayBeforeNextTry = delayBeforeNextTry;
        this.encriptRequest = encriptRequest;
        this.decriptResponse = decriptResponse;
    }
}

/// <summary>
/// The non-generic base lets callers read Successful and Message without knowing the body type.
/// </summary>
public abstract class NetResponse {
    string _message;

    protected NetResponse(string message, bool successful) {
        this.Message = message;
        this.Successful = successful;
    }

    /// <summary>
    /// A response made this way has a null Message.
    /// </summary>
    protected NetResponse(bool successful) : this(null, successful) {}

    public bool Successful { get; private set; }

    public string Message {
        get {
            return _message;
        }

        private set {
            _message = value;
        }
    }
}

public class NetResponse <T> : NetResponse where T : class {

    public T Body { get; private set; }

    public NetResponse(string message, T body, bool successful) : base(message, successful) {
        this.Body = body;
    }

    public NetResponse(T body, bool successful) : this(null, body, successful) {}

    /// <summary>
    /// Errors carry the message, a null body and Successful = false.
    /// </summary>
    public static NetResponse<T> Error(string message) {
        return new NetResponse<T>(message, null, false);
    }

    /// <summary>
    /// Successes carry the body and a null message.
    /// </summary>
    public static NetResponse<T> Success(T body) {
        return new NetResponse<T>(body, true);
    }
}
