/*
 * Copies four annotation fields (judgement, probability, pin colour, last person) onto a pin as an
 * undoable step. The target values are a Clone made at construction. prepare clones the pin's
 * current annotation as the undo copy. execute and redo copy the target's four fields in, and undo
 * copies the saved four back. Other annotation fields are never touched.
 */
using System;
using System.Collections.Generic;
using CytoDetectViewer.core.command;
using CytoDetectViewer.core.model;
using CytoDetectViewer.ui.control;

namespace CytoDetectViewer.ui.viewer
{
    public class ModifyPinCommand : AbstractCommand
    {
        private Pin pin;

        private Annotation newAnnotation;

        private Annotation oldAnnotation;

        private List<Object> resultantObjects = new List<Object>();

        public ModifyPinCommand(Pin pin, Annotation newAnnotation) 
        {
            this.pin = pin;
            this.newAnnotation = (Annotation)newAnnotation.Clone();
        }

        /// <summary>
        /// Must run before execute, since undo reads oldAnnotation and would throw a
        /// NullReferenceException if it were still null.
        /// </summary>
        protected override bool prepare()
        {
            oldAnnotation = (Annotation)pin.Annotation.Clone();
            return true;
        }

        public override void execute()
        {
            pin.Annotation.Judgement = newAnnotation.Judgement;
            pin.Annotation.Probability = newAnnotation.Probability;
            pin.Annotation.PinColor = newAnnotation.PinColor;
            pin.Annotation.LastPerson = newAnnotation.LastPerson;
            resultantObjects.Clear();
            resultantObjects.Add(pin);
        }

        public override void undo()
        {
            pin.Annotation.Judgement = oldAnnotation.Judgement;
            pin.Annotation.Probability = oldAnnotation.Probability;
            pin.Annotation.PinColor = oldAnnotation.PinColor;
            pin.Annotation.LastPerson = oldAnnotation.LastPerson;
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
