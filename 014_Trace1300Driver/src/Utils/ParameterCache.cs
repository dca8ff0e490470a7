/*
 * Caches the serialized byte values of device parameters, keyed by group and parameter ID, and
 * answers set-group and get-group requests from that cache. Entries are seeded with AddParameter
 * or AddParametersFromModule, which serialize a cloned parameter with its current value.
 * LinkDependentParameters must run after seeding, since it can only pair set and get entries that
 * are already present. OnSendGroups then overwrites cached bytes from incoming records.
 * OnGetGroups replies with bytes from a registered handler first, then from the cache, and
 * otherwise with an empty value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Trace1300.Driver.Communication;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;

namespace Trace1300.Driver.Utils
{
    internal class ParameterCache
    {
        /// <summary>
        /// One Entry object may be stored under two keys, its direct-control key and its method
        /// key, so new data sent to either key is seen under both.
        /// </summary>
        private readonly Dictionary<Key, Entry> m_Collection = new Dictionary<Key, Entry>();

        /// <summary>
        /// The initial value is set on a clone from ParameterCopyHelper, which is then written to a
        /// stream to capture its byte form. Only the clone's own key is registered, and a null
        /// clone adds nothing.
        /// </summary>
        public void AddParameter<T>(NumericParam<T> param, T initialValue)
        {
            var param1 = ParameterCopyHelper.Clone(param);
            if (param1 == null) return;
            param1.Value = initialValue;
            var entry = new Entry();
            using (var ms = new MemoryStream())
            {
                param1.Write(ms);
                entry.Data = ms.ToArray();
                AddEntry(entry, param1, null);
            }
        }

        /// <summary>
        /// Seeds the cache from the module's extended properties of three kinds; any of the
        /// dictionaries may be null and is then skipped. For each property, the direct-control
        /// parameter is cloned, given the current property value when one exists, serialized, and
        /// stored under both its own key and its method parameter's key.
        /// </summary>
        public void AddParametersFromModule(
            Dictionary<IParam, DoublePropertyEx> doubleProperties,
            Dictionary<IParam, IntegerPropertyEx> intProperties,
            Dictionary<IParam, StringPropertyEx> stringProperties = null)
        {
            if (doubleProperties != null)
            {
                foreach (var exProperty in doubleProperties.Values)
                {
                    var entry = new Entry();
                    var directControlParam = ParameterCopyHelper.Clone<IParam>(exProperty.DirectControlParameter);
                    if (directControlParam != null)
                    {
                        // Without a current value, the clone is serialized with whatever value it
                        // already had. A FixedParam takes the double as is, a FloatParam gets it
                        // narrowed with Convert.ToSingle, and other parameter types keep their
                        // cloned value.
                        if (exProperty.CmProperty.Value.HasValue)
                        {
                            FixedParam fixedParam = directControlParam as FixedParam;
                            if (fixedParam != null)
                            {
                                fixedParam.Value = exProperty.CmProperty.Value.Value;
                            }

                            FloatParam floatParam = directControlParam as FloatParam;
                            if (floatParam != null)
                            {
                                floatParam.Value = Convert.ToSingle(exProperty.CmProperty.Value.Value);
                            }
                        }

                        using (var ms = new MemoryStream())
                        {
                            directControlParam.Write(ms);
                            entry.Data = ms.ToArray();
                        }

                        var methodParam = ParameterCopyHelper.Clone<IParam>(exProperty.MethodParameter);
                        AddEntry(entry, directControlParam, methodParam);
                    }
                }
            }

            if (intProperties != null)
            {
                foreach (var exProperty in intProperties.Values)
                {
                    var entry = new Entry();
                    var directControlParam = ParameterCopyHelper.Clone<NumericParam<int>>(exProperty.DirectControlParameter);
                    if (directControlParam != null)
                    {
                        if (exProperty.CmProperty.Value.HasValue)
                        {
                            // Enumeration parameters take the integer through EnumAsInteger; every
                            // other integer parameter gets it through Value.
                            BaseEnumerationParam baseEnumerationParam = directControlParam as BaseEnumerationParam;
                            if (baseEnumerationParam != null)
                            {
                                baseEnumerationParam.EnumAsInteger = exProperty.CmProperty.Value.Value;
                            }
                            else
                            {
                                directControlParam.Value = exProperty.CmProperty.Value.Value;
                            }
                        }

                        using (var ms = new MemoryStream())
                        {
                            directControlParam.Write(ms);
                            entry.Data = ms.ToArray();
                        }

                        var methodParam = ParameterCopyHelper.Clone<NumericParam<int>>(exProperty.MethodParameter);
                        AddEntry(entry, directControlParam, methodParam);
                    }
                }
            }

            if (stringProperties != null)
            {
                foreach (var exProperty in stringProperties.Values)
                {
                    var entry = new Entry();
                    var directControlParam = ParameterCopyHelper.Clone<IParam>(exProperty.DirectControlParameter);
                    if (directControlParam != null)
                    {
                        // Date and time parameters parse the string in invariant culture and keep
                        // their cloned value if parsing fails. Plain text parameters take the
                        // string unchanged, and other types keep their cloned value.
                        if (exProperty.CmProperty.Value != null)
                        {
                            DateTextParam dateTextParam = directControlParam as DateTextParam;
                            if (dateTextParam != null)
                            {
                                DateTime dateTimeValue = DateTime.MinValue;
                                if (DateTime.TryParse(exProperty.CmProperty.Value,
                                    CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeValue))
                                {
                                    dateTextParam.Value = dateTimeValue;
                                }
                            }
                            else
                            {
                                TimeTextParam timeTextParam = directControlParam as TimeTextParam;
                                if (timeTextParam != null)
                                {
                                    DateTime dateTimeValue = DateTime.MinValue;
                                    if (DateTime.TryParse(exProperty.CmProperty.Value,
                                        CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeValue))
                                    {
                                        timeTextParam.Value = dateTimeValue;
                                    }
                                }
                                else
                                {
                                    TextParam txtParam = directControlParam as TextParam;
                                    if (txtParam != null)
                                    {
                                        txtParam.Value = exProperty.CmProperty.Value;
                                    }
                                }
                            }
                        }

                        using (var ms = new MemoryStream())
                        {
                            directControlParam.Write(ms);
                            entry.Data = ms.ToArray();
                        }

                        var methodParam = ParameterCopyHelper.Clone<IParam>(exProperty.MethodParameter);
                        AddEntry(entry, directControlParam, methodParam);
                    }
                }
            }
        }

        /// <summary>
        /// Call this after the module's properties are added: pairs that are not both in the cache
        /// yet are skipped silently.
        /// </summary>
        public void LinkDependentParameters(IList<StructEx> structs)
        {
            if (structs != null)
            {
                foreach (var structEx in structs)
                {
                    LinkDependentParameters(structEx.ExtendedSetProperty, structEx.ExtendedGetProperty);
                }
            }
        }

        /// <summary>
        /// Makes the get entry follow the set entry: the set entry's DependentValueParam points at
        /// the get entry, and the get entry starts with the set entry's current bytes. Only the set
        /// side propagates, so data sent to the get key does not reach the set entry.
        /// </summary>
        private void LinkDependentParameters(
            DoublePropertyEx setProperty,
            DoublePropertyEx getProperty)
        {
            if (getProperty == null || setProperty == null) return;

            var setDirectParam = setProperty.DirectControlParameter;
            var getDirectParam = getProperty.DirectControlParameter;
            if (setDirectParam == null || getDirectParam == null) return;

            var keySet = new Key(setDirectParam.GroupID, setDirectParam.ParamID);
            var keyGet = new Key(getDirectParam.GroupID, getDirectParam.ParamID);

            if (m_Collection.ContainsKey(keySet) && m_Collection.ContainsKey(keyGet))
            {
                m_Collection[keySet].DependentValueParam = m_Collection[keyGet];
                m_Collection[keyGet].Data = m_Collection[keySet].Data;
            }
        }

        /// <summary>
        /// Assigning through the indexer replaces any entry already under the key, so the last
        /// registration for a key wins. A method key equal to the direct key is not written twice,
        /// and a null method parameter registers the direct key only.
        /// </summary>
        private void AddEntry(Entry entry, IParam directParam, IParam methodParam)
        {
            if (entry == null || directParam == null) return;
            var keyDirect = new Key(directParam.GroupID, directParam.ParamID);
            m_Collection[keyDirect] = entry;

            if (methodParam == null) return;

            var keyMethod = new Key(methodParam.GroupID, methodParam.ParamID);
            if (!keyDirect.Equals(keyMethod))
            {
                m_Collection[keyMethod] = entry;
            }
        }

        /// <summary>
        /// data holds cmd2 records, each a group byte, a parameter byte, a length byte and that
        /// many payload bytes, and the reply has one byte per record. For cmd2 = 1 and data {g, p,
        /// 2, a, b}, the cache for (g, p) becomes {a, b} and result is {0x2A}. The method assumes
        /// data holds all cmd2 records and always returns true.
        /// </summary>
        public bool OnSendGroups(byte cmd2, byte[] data, out byte[] result)
        {
            using (var msData = new MemoryStream(data, false))
            {
                using (var msResult = new MemoryStream())
                {
                    for (var i = 0; i < cmd2; i++)
                    {
                        var g = (GroupID)(byte)msData.ReadByte();
                        var p = (ParamID)(byte)msData.ReadByte();
                        var key = new Key(g, p);

                        msResult.WriteByte(0x2A); // response is always "*"

                        var nBytes = msData.ReadByte();
                        var incomingData = new byte[nBytes];
                        msData.Read(incomingData, 0, nBytes);

                        // A cached key gets the new byte array, and so does its linked get entry.
                        // An unknown key is added as a fresh entry so that later get requests can
                        // read it back.
                        if (m_Collection.ContainsKey(key))
                        {
                            var entry = m_Collection[key];
                            entry.Data = incomingData;
                            if (entry.DependentValueParam != null)
                            {
                                entry.DependentValueParam.Data = incomingData;
                            }
                        }
                        else
                        {
                            var entry = new Entry { Data = incomingData };
                            m_Collection[key] = entry;
                        }
                    }
                    result = msResult.ToArray();
                }
            }
            return true;
        }

        /// <summary>
        /// Holds one handler per key; a later AddGetParameterHander call for the same key replaces
        /// the earlier handler.
        /// </summary>
        private readonly Dictionary<Key, GetParameterValue> m_Handlers = new Dictionary<Key, GetParameterValue>();

        public void AddGetParameterHander(GroupID groupId, ParamID paramId, GetParameterValue handler)
        {
            var key = new Key(groupId, paramId);
            m_Handlers[key] = handler;
        }

        /// <summary>
        /// data holds cmd2 pairs of group and parameter bytes, with no length or payload. Each
        /// reply record echoes the two ID bytes, followed by a length byte and the value. For cmd2
        /// = 1, data {g, p} and cached bytes {1, 2}, result is {g, p, 2, 1, 2}. Always returns
        /// true.
        /// </summary>
        public bool OnGetGroups(byte cmd2, byte[] data, out byte[] result)
        {
            using (var msData = new MemoryStream(data, false))
            {
                using (var msResult = new MemoryStream())
                {
                    for (var i = 0; i < cmd2; i++)
                    {
                        var g = (GroupID)(byte)msData.ReadByte();
                        var p = (ParamID)(byte)msData.ReadByte();
                        var key = new Key(g, p);

                        msResult.WriteByte((byte)g);
                        msResult.WriteByte((byte)p);

                        // A registered handler takes priority over cached bytes. A handler that
                        // sets no result, or a key with neither a handler nor a cache entry,
                        // produces two zero bytes after the IDs.
                        if (m_Handlers.ContainsKey(key))
                        {
                            var handler = new GetParameterValueEventArgs(key.GroupId, key.ParamId);
                            m_Handlers[key].Invoke(handler);
                            if (handler.Result != null)
                            {
                                // The length is cast to a byte, so a value longer than 255 bytes
                                // gets a wrapped length (256 becomes 0) while all its bytes are
                                // still written.
                                msResult.WriteByte((byte)handler.Result.Length);
                                msResult.Write(handler.Result, 0, handler.Result.Length);
                            }
                            else
                            {
                                msResult.WriteByte(0);
                                msResult.WriteByte(0);
                            }
                        }
                        else if (m_Collection.ContainsKey(key))
                        {
                            var entry = m_Collection[key];
                            msResult.WriteByte((byte)entry.Data.Length);
                            msResult.Write(entry.Data, 0, entry.Data.Length);
                        }
                        else
                        {
                            msResult.WriteByte(0);
                            msResult.WriteByte(0);
                        }
                    }
                    result = msResult.ToArray();
                }
            }
            return true;
        }

        /// <summary>
        /// Equality compares both IDs, so keys built separately from the same pair find the same
        /// dictionary slot. The hash puts the group in the high byte and the parameter in the low
        /// byte, so group 3 with parameter 5 gives 773, and distinct byte pairs never collide.
        /// </summary>
        private class Key : IEquatable<Key>
        {
            private readonly GroupID m_GroupId;
            private readonly ParamID m_ParamId;

            public Key(GroupID groupId, ParamID paramId)
            {
                m_GroupId = groupId;
                m_ParamId = paramId;
            }

            public GroupID GroupId
            {
                get { return m_GroupId; }
            }

            public ParamID ParamId
            {
                get { return m_ParamId; }
            }

            public bool Equals(Key other)
            {
                return other != null && other.GroupId == GroupId && other.ParamId == ParamId;
            }

            public override bool Equals(object obj)
            {
                var key = obj as Key;
                return Equals(key);
            }

            public override int GetHashCode()
            {
                return ((byte)GroupId << 8) + (byte)ParamId;
            }
        }

        /// <summary>
        /// Data starts as an empty array, so a fresh entry serializes as a zero length with no
        /// payload and never needs a null check. DependentValueParam, when set, is the entry that
        /// receives the same bytes whenever OnSendGroups overwrites this one.
        /// </summary>
        private class Entry
        {
            public byte[] Data { get; set; }
            internal Entry DependentValueParam { get; set; }

            internal Entry()
            {
                Data = new byte[0];
            }
        }

        /// <summary>
        /// Passed to a get handler with the requested IDs. The handler fills Result through one
        /// SetResult overload; leaving Result null makes OnGetGroups reply with two zero bytes.
        /// </summary>
        public class GetParameterValueEventArgs
        {
            internal GetParameterValueEventArgs(GroupID groupId, ParamID paramId)
            {
                GroupId = groupId;
                ParamId = paramId;
            }

            public GroupID GroupId { get; private set; }
            public ParamID ParamId { get; private set; }
            public byte[] Result { get; private set; }

            public void SetResult(byte value)
            {
                Result = new byte[1];
                Result[0] = value;
            }

            /// <summary>
            /// The short and int overloads write 2 and 4 bytes through BigEndianBitConverter,
            /// starting at offset 0.
            /// </summary>
            public void SetResult(short value)
            {
                Result = new byte[2];
                BigEndianBitConverter.PutInt16(value, Result, 0);
            }

            public void SetResult(int value)
            {
                Result = new byte[4];
                BigEndianBitConverter.PutInt32(value, Result, 0);
            }

            /// <summary>
            /// Writes all four bytes of value, then keeps the last numberOfBytes of them. For value
            /// 0x00012345 and numberOfBytes 2, ix is 2 and Result is {0x23, 0x45}, provided the
            /// converter writes the most significant byte first. A count above 4 makes ix negative,
            /// so the copy starts at 0 and Array.Copy throws because the buffer has only four
            /// bytes.
            /// </summary>
            public void SetResult(int value, int numberOfBytes)
            {
                var buffer = new byte[4];
                BigEndianBitConverter.PutInt32(value, buffer, 0);
                Result = new byte[numberOfBytes];
                var ix = 4 - numberOfBytes;
                Array.Copy(buffer, ix >= 0 ? ix : 0, Result, 0, numberOfBytes);
            }

            /// <summary>
            /// Stores the caller's array as is; a null array counts as no result.
            /// </summary>
            public void SetResult(byte[] value)
            {
                Result = value;
            }
        }

        /// <summary>
        /// Handler signature for AddGetParameterHander; it returns nothing and reports its value
        /// through the event args.
        /// </summary>
        public delegate void GetParameterValue(GetParameterValueEventArgs e);
    }
}
