/*
 * Checks the configuration file through round trips: each test builds or writes a Pconf, renders
 * it to a temporary file, loads it into a fresh instance and asserts on what comes back. The file
 * field is the only shared state, and xUnit makes a new class instance for each test, so every
 * test gets its own file, which Dispose deletes afterwards. The lock test opens one file from two
 * instances to show that a locking load keeps out other locking loads and ordinary writers until
 * the holder renders or unlocks.
 */
using System;
using System.IO;
using Xunit;
using zenviBex;

namespace ZenviBex.Tests
{
    // The rules of the network server's configuration file (zenviBex.Pconf).
    public class PconfTests : IDisposable
    {
        /// <summary>
        /// The GUID in N format is 32 hex digits with no dashes, so each test instance gets a file
        /// name that no other test shares.
        /// </summary>
        readonly FileInfo file = new FileInfo(Path.Combine(Path.GetTempPath(), "pconf-" + Guid.NewGuid().ToString("N") + ".dpc"));

        public void Dispose()
        {
            // Refresh is needed because FileInfo caches Exists from when it was built, which was
            // before the test wrote the file.
            file.Refresh();
            if (file.Exists)
                file.Delete();
        }

        /// <summary>
        /// Renders p over the temp file and returns a new instance loaded from it, so the
        /// assertions see only what survived the text form.
        /// </summary>
        Pconf write(Pconf p)
        {
            File.WriteAllText(file.FullName, p.RenderPC());
            Pconf back = new Pconf(file, Pconf.PconfType.ANONYMOUS_ENCRYPTED);
            back.Load();
            return back;
        }

        [Theory]
        [InlineData("1234")]                  // free text that looks like a number stays text
        [InlineData("C:/a \"b\"\\c\nd")]
        [InlineData(-5661)]
        [InlineData(false)]
        public void ValuesKeepTheirTypeThroughTheFile(object value)
        {
            Pconf p = new Pconf(file, Pconf.PconfType.ANONYMOUS_ENCRYPTED);
            if (value is string) p.Set("a.b", (string)value, false);
            if (value is int) p.Set("a.b", (int)value);
            if (value is bool) p.Set("a.b", (bool)value);

            Pconf back = write(p);

            // The fallback for a bool is its negation, so a value lost in the file cannot pass by
            // coming back as the default.
            object read = value is string ? back.Get("a.b", (string)null) : value is int ? (object)back.Get("a.b", 0) : back.Get("a.b", !(bool)value);
            Assert.Equal(value, read);
            if (value is string)
            {
                // A string that only looks like a number is not read as an int or a bool, so those
                // getters return their fallbacks.
                Assert.Equal(-1, back.Get("a.b", -1));
                Assert.False(back.Get("a.b", false));
            }
        }

        [Fact]
        public void RemovedKeysLeaveTheFile()
        {
            Pconf p = new Pconf(file, Pconf.PconfType.ANONYMOUS_ENCRYPTED);
            p.Set("phidget.auth.password", "x");
            p.Set("phidget.enabled", true);
            Assert.True(write(p).Exists("phidget.auth.password"));

            // p still holds both keys from the first write, and rendering rewrites the whole file,
            // so the removed key must disappear from the text.
            p.Remove("phidget.auth.password");
            Pconf back = write(p);
            Assert.False(back.Exists("phidget.auth.password"));
            Assert.True(back.Exists("phidget.enabled"));
        }

        [Theory]
        [InlineData("phidget.enabled\n")]
        [InlineData("a = maybe\n")]
        [InlineData("a = \"open\n")]
        [InlineData("a b = 1\n")]
        public void ACorruptFileThrows(string text)
        {
            // A valid line comes first, so the FormatException comes from the corrupt line and not
            // from an empty file.
            File.WriteAllText(file.FullName, "ok = 1\n" + text);
            Assert.Throws<FormatException>(() => new Pconf(file, Pconf.PconfType.ANONYMOUS_ENCRYPTED).Load());
        }

        [Fact]
        public void TheLockKeepsOutOtherWritersUntilRenderedOrUnlocked()
        {
            File.WriteAllText(file.FullName, "dictionary.label = \"old\"\n");
            Pconf p = new Pconf(Pconf.PconfType.Dictionary);
            p.Load(file, Pconf.PconfType.Dictionary, true);

            Pconf other = new Pconf(Pconf.PconfType.Dictionary);
            Assert.Throws<IOException>(() => other.Load(file, Pconf.PconfType.Dictionary, true));
            // An ordinary FileStream opened for writing also fails, so the lock holds at the
            // file-system level and not only among Pconf instances.
            Assert.Throws<IOException>(() => new FileStream(file.FullName, FileMode.Open, FileAccess.Write).Dispose());
            other.Load(file, Pconf.PconfType.Dictionary, false); // readers are let in

            p.Set("dictionary.label", "new", false);
            // Unlocking lets go without writing, so the unsaved change never reaches the file.
            Pconf.Unlock(ref p);
            Assert.Contains("\"old\"", File.ReadAllText(file.FullName));

            p.Load(file, Pconf.PconfType.Dictionary, true);
            p.Set("dictionary.label", "new", false);
            // Rendering under the lock writes the change and releases the lock, which is why the
            // other instance can take it next.
            Pconf.RenderPCLocked(ref p);
            other.Load(file, Pconf.PconfType.Dictionary, true);
            Assert.Equal("new", other.Get("dictionary.label", ""));
            Pconf.Unlock(ref other);
        }
    }
}
