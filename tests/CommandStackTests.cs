/*
 * Drives BasicCommandStack with small commands that write each step into a shared list, so tests
 * can assert the order of execute, undo and redo and what the stack keeps. Failing variants throw
 * from one step to show that the stack drops them and how the save point reacts. SelectCommand
 * carries the NonDirtying marker. TestCompound fills CompoundCommand's commandList directly.
 */
using System;
using System.Collections.Generic;
using CytoDetectViewer.core.command;
using Xunit;

namespace CytoDetectViewer.Tests
{
    public class CommandStackTests
    {
        /// <summary>Writes its name and the step to a shared log.</summary>
        private class LogCommand : AbstractCommand
        {
            private readonly string name;
            private readonly List<string> log;

            public LogCommand(string name, List<string> log)
            {
                this.name = name;
                this.log = log;
            }

            protected override bool prepare()
            {
                return true;
            }

            public override void execute()
            {
                log.Add("execute " + name);
            }

            public override void undo()
            {
                log.Add("undo " + name);
            }

            public override void redo()
            {
                log.Add("redo " + name);
            }

            /// <summary>
            /// Returning the name lets a compound's result show which children it holds and in what
            /// order.
            /// </summary>
            public override List<object> getResult<T>()
            {
                return new List<object> { name };
            }
        }

        /// <summary>
        /// Throws from execute; the test expects the stack to keep nothing afterwards.
        /// </summary>
        private class FailingCommand : LogCommand
        {
            public FailingCommand(List<string> log) : base("failing", log) { }

            public override void execute()
            {
                throw new InvalidOperationException("fails");
            }
        }

        private class FailingUndoCommand : LogCommand
        {
            public FailingUndoCommand(List<string> log) : base("failing undo", log) { }

            public override void undo()
            {
                throw new InvalidOperationException("fails");
            }
        }

        private class FailingRedoCommand : LogCommand
        {
            public FailingRedoCommand(List<string> log) : base("failing redo", log) { }

            public override void redo()
            {
                throw new InvalidOperationException("fails");
            }
        }

        /// <summary>
        /// The NonDirtying marker: the test expects such a command to stay undoable without making
        /// a save needed.
        /// </summary>
        private class SelectCommand : LogCommand, AbstractCommand.NonDirtying
        {
            public SelectCommand(List<string> log) : base("select", log) { }
        }

        private class TestCompound : CompoundCommand
        {
            /// <summary>
            /// Fills commandList directly, so calling it with no arguments gives an empty compound.
            /// </summary>
            public TestCompound(params Command[] commands)
            {
                commandList.AddRange(commands);
            }
        }

        [Fact]
        public void CompoundRunsInOrderAndUndoesInReverse()
        {
            var log = new List<string>();
            var stack = new BasicCommandStack();
            stack.execute(new TestCompound(new LogCommand("a", log), new LogCommand("b", log)));
            stack.undo();
            stack.redo();

            // The children run a then b, undo b then a, and redo a then b.
            Assert.Equal(new[] { "execute a", "execute b", "undo b", "undo a", "redo a", "redo b" }, log);
            Assert.Equal(new object[] { "a", "b" }, stack.getMostRecentCommand().getResult<object>());
        }

        [Fact]
        public void EmptyCompoundAndFailingCommandAreNotKept()
        {
            var log = new List<string>();
            var stack = new BasicCommandStack();
            // Both the empty compound and the throwing command are expected to leave no undo
            // entry, no most recent command and nothing to save.
            stack.execute(new TestCompound());
            stack.execute(new FailingCommand(log));

            Assert.False(stack.canUndo());
            Assert.Null(stack.getMostRecentCommand());
            Assert.False(stack.isSaveNeeded());
        }

        [Fact]
        public void SaveIsNeededOnlyAwayFromTheSavePoint()
        {
            var log = new List<string>();
            var stack = new BasicCommandStack();
            stack.execute(new LogCommand("a", log));
            stack.execute(new LogCommand("b", log));
            // The save point sits after b. Undo moves off it and makes a save needed; redo returns
            // to it and clears that.
            stack.saveIsDone();
            Assert.False(stack.isSaveNeeded());

            stack.undo();
            Assert.True(stack.isSaveNeeded());
            stack.redo();
            Assert.False(stack.isSaveNeeded());

            // Undoing to a and then executing c replaces b. Undoing c lands on a, which is not the
            // state saved after b, so a save stays needed.
            stack.undo();
            stack.execute(new LogCommand("c", log));
            Assert.True(stack.isSaveNeeded());
            stack.undo();
            Assert.True(stack.isSaveNeeded());
        }

        [Fact]
        public void FailedUndoLeavesASaveNeeded()
        {
            var stack = new BasicCommandStack();
            // The undo throws; the test expects the command to leave the history while the unsaved
            // change still counts.
            stack.execute(new FailingUndoCommand(new List<string>()));
            stack.undo();

            Assert.False(stack.canUndo());
            Assert.True(stack.isSaveNeeded());
        }

        [Fact]
        public void FailedRedoOfTheSavedCommandLeavesASaveNeeded()
        {
            var log = new List<string>();
            var stack = new BasicCommandStack();
            stack.execute(new LogCommand("a", log));
            // The saved command fails on redo, so the saved state cannot be restored: nothing is
            // left to redo and a save is needed.
            stack.execute(new FailingRedoCommand(log));
            stack.saveIsDone();
            stack.undo();
            stack.redo();

            Assert.False(stack.canRedo());
            Assert.True(stack.isSaveNeeded());
        }

        [Fact]
        public void NonDirtyingCommandLeavesNothingToSave()
        {
            var stack = new BasicCommandStack();
            stack.execute(new SelectCommand(new List<string>()));

            Assert.True(stack.canUndo());
            Assert.False(stack.isSaveNeeded());
        }

        [Fact]
        public void ChainMakesOneCompound()
        {
            var log = new List<string>();
            var stack = new BasicCommandStack();
            // chain joins a, b and c into one command, so a single undo reverts all three and
            // empties the undo history.
            stack.execute(new LogCommand("a", log).chain(new LogCommand("b", log)).chain(new LogCommand("c", log)));
            stack.undo();

            Assert.Equal(new[] { "execute a", "execute b", "execute c", "undo c", "undo b", "undo a" }, log);
            Assert.False(stack.canUndo());
        }
    }
}
