/*
 * Converts a Unity AnimationCurve to and from serializer data through its keys, preWrapMode and
 * postWrapMode members. The result of each member's conversion is merged into one fsResult with
 * +=, so a problem with any member is reported in the returned result.
 */
namespace DORTAVIA.FullSerializer.Internal.DirectConverters
{
    using UnityEngine;
    using System.Collections.Generic;

    public class AnimationCurve_DirectConverter : fsDirectConverter<AnimationCurve>
    {
        protected override fsResult DoSerialize(AnimationCurve model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;

            result += SerializeMember(serialized, "keys", model.keys);
            result += SerializeMember(serialized, "preWrapMode", model.preWrapMode);
            result += SerializeMember(serialized, "postWrapMode", model.postWrapMode);

            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref AnimationCurve model)
        {
            var result = fsResult.Success;

            // The current value is read only so the variable exists; as an out argument it is
            // always overwritten, so the model's old keys are replaced.
            var keys = model.keys;
            result += DeserializeMember(data, "keys", out keys);
            model.keys = keys;

            var preWrapMode = model.preWrapMode;
            result += DeserializeMember(data, "preWrapMode", out preWrapMode);
            model.preWrapMode = preWrapMode;

            var postWrapMode = model.postWrapMode;
            result += DeserializeMember(data, "postWrapMode", out postWrapMode);
            model.postWrapMode = postWrapMode;

            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType)
        {
            // Returns a new curve with no keys, whatever the data passed in.
            return new AnimationCurve();
        }
    }
}
