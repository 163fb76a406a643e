namespace KactusDiscovery {
    
    
    /// <summary>
    /// Hands an operation's known types (the contract's ServiceKnownType(object[])) to its
    /// serializer. Mono's formatter leaves them out for synchronous operations, so an object[]
    /// sent or returned as object fails to serialize without this behavior.
    /// </summary>
    public class KnownTypesBehavior : System.ServiceModel.Description.DataContractSerializerOperationBehavior {
        
        private System.ServiceModel.Description.OperationDescription operation;
        
        public KnownTypesBehavior(System.ServiceModel.Description.OperationDescription operation) : 
                base(operation) {
            this.operation = operation;
        }
        
        public override System.Runtime.Serialization.XmlObjectSerializer CreateSerializer(System.Type type, string name, string ns, System.Collections.Generic.IList<System.Type> knownTypes) {
            return base.CreateSerializer(type, name, ns, this.operation.KnownTypes);
        }
        
        /// <summary>
        /// Puts this behavior on every operation of the contract, in place of the default one.
        /// </summary>
        public static void AddTo(System.ServiceModel.Description.ContractDescription contract) {
            foreach (System.ServiceModel.Description.OperationDescription operation in contract.Operations) {
                operation.Behaviors.Remove<System.ServiceModel.Description.DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KactusDiscovery.KnownTypesBehavior(operation));
            }
        }
    }
}
