/*
 * Wraps another IAttributeService and forwards every call to it unchanged. Each forwarded call,
 * the constructor and Dispose run inside their own LogMethodInfoScope. Arguments, out values,
 * return values and exceptions pass straight through, and the wrapper keeps no state besides the
 * inner service. Each half of a Begin/End pair gets its own scope, so the time between a Begin
 * returning and its End being called is inside neither one.
 */
using System;
using System.Collections.Generic;

using Priberex.Merced.Utilities;

namespace Priberex.Merced.Core.Attribute
{
    /// <summary>
    /// LoggedAttributeService required having "using (LogMethodInfoScope.Create())"  at the begining of each method 
    /// </summary>
    public sealed class LoggedAttributeService : IAttributeService
    {
        #region Member Private Variables
        /// <summary>
        /// The wrapped service. All work is delegated to it, and Dispose disposes it, so the
        /// wrapper owns this instance.
        /// </summary>
        private readonly IAttributeService _service;
        #endregion

        #region Constructor
        /// <summary>
        /// The service is stored without a null check, so a null argument only surfaces as an
        /// exception when a method is first called.
        /// </summary>
        public LoggedAttributeService(IAttributeService service)
        {
            using( LogMethodInfoScope.Create() )
            {
                _service = service;
            }
        }
        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            using( LogMethodInfoScope.Create() )
            {
                // Disposal is forwarded, so the inner service is disposed together with the
                // wrapper.
                _service.Dispose();
            }
        }
        #endregion

        #region Implementation of IAttributeService

        public void SetKeyValue(Identity id, string key, string value)
        {
            using( LogMethodInfoScope.Create() )
            {
                _service.SetKeyValue(id, key, value);
            }
        }

        public bool TryGetValue(Identity id, string key, out string value)
        {
            using (LogMethodInfoScope.Create())
            {
                // Returning from inside the using still disposes the scope, after the inner call
                // has returned and assigned the out value.
                return _service.TryGetValue(id, key, out value);
            }
        }

        public bool TryGetFirstIdentity(string key, string value, out Identity id)
        {
            using( LogMethodInfoScope.Create() )
            {
                return _service.TryGetFirstIdentity(key, value, out id);
            }
        }

        public IEnumerable<KeyValuePair<Identity, string>> GetValues(string key)
        {
            using( LogMethodInfoScope.Create() )
            {
                // The scope closes as soon as the enumerable is returned. If the inner service
                // yields its items lazily, enumerating them later runs outside this scope.
                return _service.GetValues(key);
            }
        }

        public IAsyncResult BeginSetKeyValue(Identity id, string key, string value, AsyncCallback callback, object state)
        {
            using( LogMethodInfoScope.Create() )
            {
                // The scope covers only starting the operation. The callback and state are handed
                // to the inner service untouched.
                return _service.BeginSetKeyValue(id, key, value, callback, state);
            }
        }

        public void EndSetKeyValue(IAsyncResult ar)
        {
            using( LogMethodInfoScope.Create() )
            {
                _service.EndSetKeyValue(ar);
            }
        }

        public IAsyncResult BeginTryGetValue(Identity id, string key, AsyncCallback callback, object state)
        {
            using( LogMethodInfoScope.Create() )
            {
                return _service.BeginTryGetValue(id, key, callback, state);
            }
        }

        public bool EndTryGetValue(IAsyncResult ar, out string value)
        {
            using( LogMethodInfoScope.Create() )
            {
                return _service.EndTryGetValue(ar, out value);
            }
        }

        public IAsyncResult BeginTryGetFirstIdentity(string key, string value, AsyncCallback callback, object state)
        {
            using( LogMethodInfoScope.Create() )
            {
                return _service.BeginTryGetFirstIdentity(key, value, callback, state);
            }
        }

        public bool EndTryGetFirstIdentity(IAsyncResult ar, out Identity id)
        {
            using( LogMethodInfoScope.Create() )
            {
                return _service.EndTryGetFirstIdentity(ar, out id);
            }
        }

        public IAsyncResult BeginGetValues(string key, AsyncCallback callback, object state)
        {
            using( LogMethodInfoScope.Create() )
            {
                return _service.BeginGetValues(key, callback, state);
            }
        }

        public IEnumerable<KeyValuePair<Identity, string>> EndGetValues(IAsyncResult ar)
        {
            using( LogMethodInfoScope.Create() )
            {
                return _service.EndGetValues(ar);
            }
        }

        #endregion
    }
}
