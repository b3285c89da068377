// Stands in for RecordingEngineSwigModulePINVOKE, the SWIG P/Invoke layer, together with the native module
// RecordingEngineSwigModule it calls (a device-side C++ library, not to be had). Native objects are kept as
// managed objects behind GCHandle pointers; the functions are those 066's wrapper classes call.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Telvonex.BRIVIDOR.RecordingEngineService
{
    public delegate bool SwigDelegateIRecordingEngine_Start(string session_id, IntPtr streamers, IntPtr storers, IntPtr settings);
    public delegate string SwigDelegateIRecordingEngine_Stop(int result_format);
    public delegate bool SwigDelegateIRecordingEngine_IsRunning();
    public delegate void SwigDelegateIRecordingEngine_CleanUp();
    public delegate void SwigDelegateIRecordingEngine_SetSourceId(string source_id);

    public static class RecordingEngineSwigModulePINVOKE
    {
        public static class SWIGPendingException
        {
            [ThreadStatic]
            private static Exception pending;

            public static bool Pending => pending != null;

            public static void Set(Exception e) => pending = e;

            public static Exception Retrieve()
            {
                var e = pending;
                pending = null;
                return e;
            }
        }

        // std::string parameters refuse null, as SWIG's typemap does.
        private static string NotNull(string value)
        {
            if (value == null)
            {
                SWIGPendingException.Set(new ArgumentNullException("null string"));
            }
            return value ?? string.Empty;
        }

        private static T Get<T>(HandleRef handle) where T : class => (T)NativeObject.FromPtr(handle.Handle);

        // RecordingEngineService
        public static IntPtr new_RecordingEngineService(int timeout) => new NativeRecordingEngineService(timeout).Ptr;
        public static void delete_RecordingEngineService(HandleRef self) => NativeObject.Delete(self.Handle);
        public static bool RecordingEngineService_SetEngine(HandleRef self, HandleRef engine) =>
            Get<NativeRecordingEngineService>(self).SetEngine(engine.Handle == IntPtr.Zero ? null : Get<NativeRecordingEngine>(engine));
        public static bool RecordingEngineService_Start(HandleRef self, bool sync) => Get<NativeRecordingEngineService>(self).Start(sync);
        public static bool RecordingEngineService_Stop(HandleRef self, bool sync) => Get<NativeRecordingEngineService>(self).Stop(sync);
        public static bool RecordingEngineService_IsDone(HandleRef self) => Get<NativeRecordingEngineService>(self).IsDone();

        // IRecordingEngine (director)
        public static IntPtr new_IRecordingEngine() => new NativeRecordingEngine().Ptr;
        public static void delete_IRecordingEngine(HandleRef self) => NativeObject.Delete(self.Handle);
        public static void IRecordingEngine_director_connect(HandleRef self, SwigDelegateIRecordingEngine_Start start, SwigDelegateIRecordingEngine_Stop stop,
            SwigDelegateIRecordingEngine_IsRunning isRunning, SwigDelegateIRecordingEngine_CleanUp cleanUp, SwigDelegateIRecordingEngine_SetSourceId setSourceId)
        {
            var engine = Get<NativeRecordingEngine>(self);
            engine.Start = start;
            engine.Stop = stop;
            engine.IsRunning = isRunning;
            engine.CleanUp = cleanUp;
            engine.SetSourceId = setSourceId;
        }

        // RecordingEngineSettings
        public static double RecordingEngineSettings_sampleInterval_get(HandleRef self) => Get<NativeSettings>(self).SampleInterval;
        public static double RecordingEngineSettings_networkTimeout_get(HandleRef self) => Get<NativeSettings>(self).NetworkTimeout;

        // Streamer
        public static IntPtr new_Streamer(string id, string url, string user_name, string password, string target_storer_id, int pre_buffer) =>
            new NativeStreamer { Id = NotNull(id), Url = NotNull(url), UserName = NotNull(user_name), Password = NotNull(password), TargetStorerId = NotNull(target_storer_id), PreBuffer = pre_buffer }.Ptr;
        public static void delete_Streamer(HandleRef self) => NativeObject.Delete(self.Handle);
        public static void Streamer_id_set(HandleRef self, string value) => Get<NativeStreamer>(self).Id = NotNull(value);
        public static string Streamer_id_get(HandleRef self) => Get<NativeStreamer>(self).Id;
        public static void Streamer_url_set(HandleRef self, string value) => Get<NativeStreamer>(self).Url = NotNull(value);
        public static string Streamer_url_get(HandleRef self) => Get<NativeStreamer>(self).Url;
        public static void Streamer_userName_set(HandleRef self, string value) => Get<NativeStreamer>(self).UserName = NotNull(value);
        public static string Streamer_userName_get(HandleRef self) => Get<NativeStreamer>(self).UserName;
        public static void Streamer_password_set(HandleRef self, string value) => Get<NativeStreamer>(self).Password = NotNull(value);
        public static string Streamer_password_get(HandleRef self) => Get<NativeStreamer>(self).Password;
        public static void Streamer_targetStorerId_set(HandleRef self, string value) => Get<NativeStreamer>(self).TargetStorerId = NotNull(value);
        public static string Streamer_targetStorerId_get(HandleRef self) => Get<NativeStreamer>(self).TargetStorerId;
        public static void Streamer_preBuffer_set(HandleRef self, int value) => Get<NativeStreamer>(self).PreBuffer = value;
        public static int Streamer_preBuffer_get(HandleRef self) => Get<NativeStreamer>(self).PreBuffer;

        // StreamerVector
        public static uint StreamerVector_size(HandleRef self) => (uint)Get<List<NativeStreamer>>(self).Count;
        public static IntPtr StreamerVector_getitem(HandleRef self, int index) => Item(Get<List<NativeStreamer>>(self), index).Ptr;

        // Storer
        public static IntPtr new_Storer(string id, string path, string user_name, string password, string max_usage, string disk_size, string other_use) =>
            new NativeStorer { Id = NotNull(id), Path = NotNull(path), UserName = NotNull(user_name), Password = NotNull(password), MaxUsage = NotNull(max_usage), DiskSize = NotNull(disk_size), OtherUse = NotNull(other_use) }.Ptr;
        public static void delete_Storer(HandleRef self) => NativeObject.Delete(self.Handle);
        public static void Storer_id_set(HandleRef self, string value) => Get<NativeStorer>(self).Id = NotNull(value);
        public static string Storer_id_get(HandleRef self) => Get<NativeStorer>(self).Id;
        public static void Storer_path_set(HandleRef self, string value) => Get<NativeStorer>(self).Path = NotNull(value);
        public static string Storer_path_get(HandleRef self) => Get<NativeStorer>(self).Path;
        public static void Storer_userName_set(HandleRef self, string value) => Get<NativeStorer>(self).UserName = NotNull(value);
        public static string Storer_userName_get(HandleRef self) => Get<NativeStorer>(self).UserName;
        public static void Storer_password_set(HandleRef self, string value) => Get<NativeStorer>(self).Password = NotNull(value);
        public static string Storer_password_get(HandleRef self) => Get<NativeStorer>(self).Password;
        public static void Storer_maxUsage_set(HandleRef self, string value) => Get<NativeStorer>(self).MaxUsage = NotNull(value);
        public static string Storer_maxUsage_get(HandleRef self) => Get<NativeStorer>(self).MaxUsage;
        public static void Storer_diskSize_set(HandleRef self, string value) => Get<NativeStorer>(self).DiskSize = NotNull(value);
        public static string Storer_diskSize_get(HandleRef self) => Get<NativeStorer>(self).DiskSize;
        public static void Storer_otherUse_set(HandleRef self, string value) => Get<NativeStorer>(self).OtherUse = NotNull(value);
        public static string Storer_otherUse_get(HandleRef self) => Get<NativeStorer>(self).OtherUse;

        // StorerVector (std::vector<Storer>: elements are held by value)
        public static IntPtr new_StorerVector__SWIG_0() => NativeObject.Wrap(new List<NativeStorer>());
        public static IntPtr new_StorerVector__SWIG_1(HandleRef other) => NativeObject.Wrap(Copy(Get<List<NativeStorer>>(other), 0, Get<List<NativeStorer>>(other).Count));
        public static IntPtr new_StorerVector__SWIG_2(int capacity) => NativeObject.Wrap(new List<NativeStorer>(Count(capacity)));
        public static void delete_StorerVector(HandleRef self) => NativeObject.Delete(self.Handle);
        public static uint StorerVector_size(HandleRef self) => (uint)Get<List<NativeStorer>>(self).Count;
        public static uint StorerVector_capacity(HandleRef self) => (uint)Get<List<NativeStorer>>(self).Capacity;
        public static void StorerVector_reserve(HandleRef self, uint n) => Get<List<NativeStorer>>(self).Capacity = Math.Max(Get<List<NativeStorer>>(self).Capacity, (int)n);
        public static void StorerVector_Clear(HandleRef self) => Get<List<NativeStorer>>(self).Clear();
        public static void StorerVector_Add(HandleRef self, HandleRef x) => Get<List<NativeStorer>>(self).Add(Value(x).Copy());
        public static IntPtr StorerVector_getitemcopy(HandleRef self, int index) => Item(Get<List<NativeStorer>>(self), index).Copy().Ptr;
        public static IntPtr StorerVector_getitem(HandleRef self, int index) => Item(Get<List<NativeStorer>>(self), index).Ptr;
        public static void StorerVector_setitem(HandleRef self, int index, HandleRef val)
        {
            var list = Get<List<NativeStorer>>(self);
            if (InRange(list, index, 1, false))
            {
                list[index] = Value(val).Copy();
            }
        }
        public static void StorerVector_AddRange(HandleRef self, HandleRef values) => Get<List<NativeStorer>>(self).AddRange(Copy(Get<List<NativeStorer>>(values), 0, Get<List<NativeStorer>>(values).Count));
        public static IntPtr StorerVector_GetRange(HandleRef self, int index, int count)
        {
            var list = Get<List<NativeStorer>>(self);
            return InRange(list, index, count, true) ? NativeObject.Wrap(Copy(list, index, count)) : IntPtr.Zero;
        }
        public static void StorerVector_Insert(HandleRef self, int index, HandleRef x)
        {
            var list = Get<List<NativeStorer>>(self);
            if (InRange(list, index, 0, true))
            {
                list.Insert(index, Value(x).Copy());
            }
        }
        public static void StorerVector_InsertRange(HandleRef self, int index, HandleRef values)
        {
            var list = Get<List<NativeStorer>>(self);
            var source = Get<List<NativeStorer>>(values);
            if (InRange(list, index, 0, true))
            {
                list.InsertRange(index, Copy(source, 0, source.Count));
            }
        }
        public static void StorerVector_RemoveAt(HandleRef self, int index)
        {
            var list = Get<List<NativeStorer>>(self);
            if (InRange(list, index, 1, false))
            {
                list.RemoveAt(index);
            }
        }
        public static void StorerVector_RemoveRange(HandleRef self, int index, int count)
        {
            var list = Get<List<NativeStorer>>(self);
            if (InRange(list, index, count, true))
            {
                list.RemoveRange(index, count);
            }
        }
        public static IntPtr StorerVector_Repeat(HandleRef value, int count)
        {
            var list = new List<NativeStorer>();
            for (var i = 0; i < Count(count); i++)
            {
                list.Add(Value(value).Copy());
            }
            return NativeObject.Wrap(list);
        }
        public static void StorerVector_Reverse__SWIG_0(HandleRef self) => Get<List<NativeStorer>>(self).Reverse();
        public static void StorerVector_Reverse__SWIG_1(HandleRef self, int index, int count)
        {
            var list = Get<List<NativeStorer>>(self);
            if (InRange(list, index, count, true))
            {
                list.Reverse(index, count);
            }
        }
        public static void StorerVector_SetRange(HandleRef self, int index, HandleRef values)
        {
            var list = Get<List<NativeStorer>>(self);
            var source = Get<List<NativeStorer>>(values);
            if (InRange(list, index, source.Count, true))
            {
                for (var i = 0; i < source.Count; i++)
                {
                    list[index + i] = source[i].Copy();
                }
            }
        }

        private static NativeStorer Value(HandleRef handle)
        {
            if (handle.Handle == IntPtr.Zero)
            {
                SWIGPendingException.Set(new ArgumentNullException("Storer const & reference is null"));
                return new NativeStorer();
            }
            return Get<NativeStorer>(handle);
        }

        private static int Count(int count)
        {
            if (count < 0)
            {
                SWIGPendingException.Set(new ArgumentOutOfRangeException("count", "count is less than zero"));
                return 0;
            }
            return count;
        }

        private static T Item<T>(List<T> list, int index) where T : NativeObject, new()
        {
            return InRange(list, index, 1, false) ? list[index] : new T();
        }

        // std::out_of_range, raised to C# as ArgumentOutOfRangeException / ArgumentException.
        private static bool InRange<T>(List<T> list, int index, int count, bool endAllowed)
        {
            if (index < 0 || count < 0 || (endAllowed ? index > list.Count : index >= list.Count))
            {
                SWIGPendingException.Set(new ArgumentOutOfRangeException("index", "index out of range"));
                return false;
            }
            if (index + count > list.Count)
            {
                SWIGPendingException.Set(new ArgumentException("invalid range"));
                return false;
            }
            return true;
        }

        private static List<NativeStorer> Copy(List<NativeStorer> list, int index, int count)
        {
            var copy = new List<NativeStorer>();
            for (var i = index; i < index + count; i++)
            {
                copy.Add(list[i].Copy());
            }
            return copy;
        }
    }
}
