// Stand-in for System.WorkflowServices (not shipped with Mono): the one type the project names,
// System.ServiceModel.Persistence.PersistenceException, which the console's WCF work items catch.
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace System.ServiceModel.Persistence
{
    [Serializable]
    public class PersistenceException : CommunicationException
    {
        public PersistenceException()
        {
        }

        public PersistenceException(string message)
            : base(message)
        {
        }

        public PersistenceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected PersistenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
