/*
 * Sets a pin's annotation judgement and last person as an undoable step. prepare stores the
 * current pair, execute and redo write the new pair, and undo writes the stored pair back. Both
 * execute and undo leave the pin as the only result.
 */
using CytoDetectViewer.core.command;
using System;
using System.Collections.Generic;
using CytoDetectViewer.core.model;
using CytoDetectViewer.ui.control;

namespace CytoDetectViewer.ui.viewer
{
    public class ChangeCytoNameCommand : AbstractCommand
    {
        private Pin pin;

        private string newJudgement;
        private string newPerson;

        private string oldJudgement;
        private string oldPerson;

        private List<Object> resultantObjects = new List<Object>();

        public ChangeCytoNameCommand(Pin pin, string newJudgement, string newPerson)
        {
            this.pin = pin;
            this.newJudgement = newJudgement;
            this.newPerson = newPerson;
        }

        /// <summary>
        /// undo depends on this having run before execute; otherwise the old values stay null and
        /// undo sets both fields to null.
        /// </summary>
        protected override bool prepare()
        {
            oldJudgement = pin.Annotation.Judgement;
            oldPerson = pin.Annotation.LastPerson;
            return true;
        }

        public override void execute()
        {
            pin.Annotation.Judgement = newJudgement;
            pin.Annotation.LastPerson = newPerson;
            resultantObjects.Clear();
            resultantObjects.Add(pin);
        }

        public override void undo()
        {
            pin.Annotation.Judgement = oldJudgement;
            pin.Annotation.LastPerson = oldPerson;
            resultantObjects.Clear();
            resultantObjects.Add(pin);
        }

        public override void redo()
        {
            execute();
        }

        public override List<object> getResult<T>()
        {
            return resultantObjects;
        }
    }
}
