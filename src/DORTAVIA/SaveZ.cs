namespace DORTAVIA
{
    using FullSerializer;
    using UnityEngine; // PlayerPrefs
    using System;

    /// <summary>
    /// Values are stored as FullSerializer JSON strings in PlayerPrefs, one value per key.
    /// </summary>
    public static class SaveZ
    { // static instance of the serializer

        /// <summary>
        /// One serializer instance is shared by every call.
        /// </summary>
        static readonly fsSerializer _serializer = new fsSerializer();

        /// <summary>
        /// Serialize any data
        /// </summary>
        /// <param name="value">Any type of data</param>
        /// <returns>Serialized data</returns>
        public static string Serialize(System.Object value)
        { //NOTE: Serializing an array of items directly will also work, can then cast it into (List<Item>) data and it'll work

            // A null value becomes the text "null", which is JSON null.
            if (value == null)
                return "null";

            fsData data;
            // The runtime type is used, so a derived object is written with its own fields. A
            // failure or any warning raises here instead of returning output.
            _serializer.TrySerialize(value.GetType(), value, out data).AssertSuccessWithoutWarnings();  //serialize serializeObject into Data var
            return fsJsonPrinter.CompressedJson(data);

        }

        /// <summary>
        /// Deserialize data
        /// NOTE: You'll need to specify what type (T) you are deserializing so the correct TryDeserialize overload(function) can be called
        /// </summary>
        /// <typeparam name="T">The type of date</typeparam>
        /// <param name="serializedState">The serialized data</param>
        /// <returns>Data what you want to deserialize</returns>
        public static T Deserialize<T>(string serializedState)
        {
            // T picks the target type. It must match what was saved, so a value saved as an array
            // is read back as an array.
            fsData data = fsJsonParser.Parse(serializedState);
            object deserialized = null;                                   //var to hold return value
            _serializer.TryDeserialize(data, typeof(T), ref deserialized).AssertSuccessWithoutWarnings();

            return (T)deserialized;
        }

        public static void Save(string key, System.Object obj)
        {
            // Requires a non-null obj, because ToString is called before Serialize.
            Debug.Log("Save: " + key + " -> " + obj.ToString());
            var serializedData = Serialize(obj);
            PlayerPrefs.SetString(key, serializedData);
        }

        public static T Load<T>(string key, T defaultValue)
        {
            // A missing key returns defaultValue without parsing anything.
            if (PlayerPrefs.HasKey(key))
            {
                var serializedData = PlayerPrefs.GetString(key);
                return Deserialize<T>(serializedData);
            }
            else
            {
                return defaultValue;
            }
        }

        public static T Load<T>(string key)
        {
            return Load(key, default(T));
        }

        /// <summary>
        /// Wraps the value with the current local time so LoadIn can filter by date.
        /// </summary>
        public static void SaveAt(string key, System.Object obj)
        {
            var record = new Record();
            record.saveAt = System.DateTime.Now;
            record.data = obj;
            Save(key, record);
        }

        /// <summary>
        /// Load the object which is saved in this range
        /// </summary>
        /// <returns>The in.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="range">Range.</param>
        public static T LoadIn<T>(string key, T defaultValue, DateRange range)
        {
            Record record = Load<Record>(key, null);
            if (record != null)
            {
                var now = DateTime.Now;
                switch (range)
                {
                    case DateRange.Today:
                        // Requires the same calendar day in local time.
                        if (now.Year == record.saveAt.Year && now.Month == record.saveAt.Month && now.Day == record.saveAt.Day)
                            return (T)record.data;
                        else
                            break;
                    case DateRange.ThisWeek:
                        // Only a save less than seven days away can share this week, whatever
                        // its year: a week may cross New Year.
                        if ((now - record.saveAt).Duration().TotalDays < 7)
                        {
                            // Each date is moved back to its Sunday, since DayOfWeek counts Sunday
                            // as 0. A Wednesday goes back 3 days. Weeks match when those Sundays
                            // share a date.
                            var firstDayOfWeek = now.AddDays(-(int)now.DayOfWeek);
                            var savedWeekDay = record.saveAt.AddDays(-(int)record.saveAt.DayOfWeek);
                            if (firstDayOfWeek.Date == savedWeekDay.Date)
                                return (T)record.data;
                        }
                        break;
                    case DateRange.ThisMonth:
                        if (now.Year == record.saveAt.Year && now.Month == record.saveAt.Month)
                            return (T)record.data;
                        else
                            break;
                    case DateRange.ThisYear:
                        if (now.Year == record.saveAt.Year)
                            return (T)record.data;
                        else
                            break;
                }
            }

            // A missing key, a date outside the range, or an unlisted range all give defaultValue.
            return defaultValue;
        }
        /// <summary>
        /// Load the object which is saved in this range, and return null if there no any record
        /// </summary>
        /// <returns>The in.</returns>
        /// <param name="key">Key.</param>
        /// <param name="range">Range.</param>
        public static T LoadIn<T>(string key, DateRange range)
        {
            return LoadIn(key, default(T), range);
        }

        public static void Delete(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        #region Tests
        /// <summary>
        /// A save stamp plus a payload. data is typed object, so the stored value must come back
        /// from JSON as the type LoadIn casts to.
        /// </summary>
        public class Record
        {
            public DateTime saveAt;
            public object data;
        }

        /// <summary>
        /// Each check logs True when it holds. The test key is left stored afterwards.
        /// </summary>
        public static void TestSaveAt()
        {
            var key = "TestSaveAt__key";

            var record = new Record();
            record.saveAt = System.DateTime.Now;
            record.data = 22;

            var bulletProofDate = 0;

            SaveAt(key, 22);
            bulletProofDate = LoadIn(key, 0, DateRange.Today);
            Debug.Log(bulletProofDate == 22);

            bulletProofDate = LoadIn(key, 0, DateRange.Today);
            Debug.Log(bulletProofDate == 22);

            bulletProofDate = LoadIn(key, 0, DateRange.ThisWeek);
            Debug.Log(bulletProofDate == 22);

            bulletProofDate = LoadIn(key, 0, DateRange.ThisMonth);
            Debug.Log(bulletProofDate == 22);

            bulletProofDate = LoadIn(key, 0, DateRange.ThisYear);
            Debug.Log(bulletProofDate == 22);




            // One day back fails only the Today check. Week, month and year can still match.
            record.saveAt = System.DateTime.Now.AddDays(-1);  // -1
            Save(key, record);

            bulletProofDate = LoadIn(key, 0, DateRange.Today);
            Debug.Log(bulletProofDate == 0);


            // Seven days back always falls in an earlier Sunday-start week.
            record.saveAt = System.DateTime.Now.AddDays(-7);
            Save(key, record);

            bulletProofDate = LoadIn(key, 0, DateRange.ThisWeek);
            Debug.Log(bulletProofDate == 0);



            // No month is longer than 31 days, so 31 days back is always an earlier month.
            record.saveAt = System.DateTime.Now.AddDays(-31);
            Save(key, record);

            bulletProofDate = LoadIn(key, 0, DateRange.ThisMonth);
            Debug.Log(bulletProofDate == 0);




            // No year is longer than 366 days, so 366 days back is always an earlier year.
            record.saveAt = System.DateTime.Now.AddDays(-366);
            Save(key, record);

            bulletProofDate = LoadIn(key, 0, DateRange.ThisYear);
            Debug.Log(bulletProofDate == 0);
        }

        /// <summary>
        /// Round-trips a null through Serialize and Deserialize.
        /// </summary>
        public static void TestSaveNull()
        {
            var data = Serialize(null);
            var obj = Deserialize<Record>(data);
            Debug.Log(obj);
        }

        #endregion
    }
}
