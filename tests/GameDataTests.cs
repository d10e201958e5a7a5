using Defective.JSON;
using JALNERO.Core.Data;
using System.Collections.Generic;
using Xunit;

namespace JALNERO.Editor.Tests
{
    public class GameDataTests
    {
        public enum Kind { None, Station }

        public class Part : GameData
        {
            public string prefabName;
            public int port;
        }

        public class Sample : GameData
        {
            public float scale = 1.5f;
            public bool active;
            public Kind kind;
            public Part main;
            public List<Part> parts = new List<Part>();
            public List<string> names = new List<string>();
        }

        [Fact]
        public void PublicFieldsAreSavedUnderTheClassNameAndParsedBack()
        {
            Sample sample = new Sample { refName = "s1", active = true, kind = Kind.Station, main = new Part { prefabName = "hull" } };
            sample.parts.Add(new Part { prefabName = "gun", port = 2 });
            sample.names.Add("a");

            JSONObject json = new JSONObject(sample.getJSONObject(false).ToString());
            JSONObject entry = json.GetField("Sample").list[0];
            Assert.Equal("Station", entry.GetField("kind").stringValue);
            Assert.Equal("gun", entry.GetField("parts").list[0].GetField("prefabName").stringValue);

            Sample read = new Sample();
            read.parse(entry);
            Assert.Equal("s1", read.refName);
            Assert.Equal(1.5f, read.scale);
            Assert.True(read.active);
            Assert.Equal(Kind.Station, read.kind);
            Assert.Equal("hull", read.main.prefabName);
            Assert.Equal(2, read.parts[0].port);
            Assert.Equal(new[] { "a" }, read.names);
        }

        [Fact]
        public void FieldsMissingFromTheEntryKeepTheirValue()
        {
            Sample read = new Sample();
            read.parse(new JSONObject("{\"active\":true}"));

            Assert.True(read.active);
            Assert.Equal(1.5f, read.scale);
            Assert.Empty(read.parts);
        }
    }
}
