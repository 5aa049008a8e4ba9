/*
 * Deserializes designer CodeDom for LFile by passing the whole job to the serializer registered
 * for LFile's base type, adding no handling of its own.
 */
using System.ComponentModel.Design.Serialization;


namespace FENRALIX {
    class LFileSerializer : CodeDomSerializer {
        // Deserialize from CodeDom to designer. 
        public override object Deserialize(IDesignerSerializationManager manager,
        object codeDomObject) {
            // First, deserialize the object's base class.
            CodeDomSerializer baseClassSerializer;
            // The lookup uses LFile's base type, so the parent class's serializer does the work
            // and its result is returned unchanged.
            baseClassSerializer =
            manager.GetSerializer(typeof(LFile).BaseType,
            typeof(CodeDomSerializer)) as CodeDomSerializer;

            return baseClassSerializer.Deserialize(
            manager, codeDomObject);
        }

    }


}
