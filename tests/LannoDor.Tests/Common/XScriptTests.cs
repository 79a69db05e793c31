using System;
using Welsabex.Scripting;
using Xunit;

namespace LannoDor.Tests.Common
{
    public class XScriptTests
    {
        [Fact]
        public void EvaluatesVariablesAndFunctions()
        {
            var x = new XScript();
            x.Export("nick", "bob");
            x.Export("upper", null, new Func<string, string>(s => s.ToUpper()));
            // Variables inside a quoted argument expand before the function gets the argument.
            Assert.Equal("hi bob, HEY BOB!", x.Run("hi $nick, $upper(\"hey $nick\")!"));
            // Names and values passed to Run bind for that call only; the result is text, not
            // arithmetic.
            Assert.Equal("2 + 3", new XScript().Run("$a + $b", new[] { "a", "b" }, new object[] { 2, 3 }));
            // $if gives its second argument when true and its third when false.
            Assert.Equal("no yes", LannoDor.XScriptMgr.Instance.XScript.Run("$if(false yes no) $if(true yes no)"));
        }

        [Fact]
        public void UnknownFunctionAndWrongArgumentCount()
        {
            var x = new XScript();
            x.Export("upper", null, new Func<string, string>(s => s.ToUpper()));
            // An unknown function is left in the output as written.
            Assert.Equal("$missing(\"x\") stays", x.Run("$missing(\"x\") stays"));
            x.Export("nothing", null, new Func<string>(() => null));
            // A function that returns null also leaves its source text in place.
            Assert.Equal("$nothing stays", x.Run("$nothing stays"));
            // A wrong argument count yields error text rather than an exception.
            Assert.Contains("INVALID PARAMETER COUNT 2", x.Run("$upper(a b)"));
        }
    }
}
