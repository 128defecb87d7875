/*
 * Turns one edited annotation into one ModifyPinCommand per pin. Only the fields whose new value
 * differs from the first pin's value are carried over to the pins.
 */
using System;
using System.Collections.Generic;
using CytoDetectViewer.core.command;
using CytoDetectViewer.core.model;
using CytoDetectViewer.ui.control;

namespace CytoDetectViewer.ui.viewer
{
    public class ModifyPinsCommand : CompoundCommand
    {
        private Annotation newAnnotation;
        private Annotation oldAnnotation;

        public ModifyPinsCommand(List<Pin> pins, Annotation newAnnotation)
        {
            this.newAnnotation = (Annotation)newAnnotation.Clone();
            // With no pins, nothing is built and oldAnnotation stays null.
            if (pins.Count > 0)
            {
                oldAnnotation = (Annotation)pins[0].Annotation.Clone();

                foreach (Pin pin in pins)
                {
                    Annotation an = (Annotation)pin.Annotation.Clone();
                    // Each field is compared against the first pin only. A field that differs is
                    // written to every pin; the other fields keep each pin's own value. Example:
                    // pins A (judgement x, probability 0.5) and B (y, 0.7) with a new annotation
                    // of (x, 0.9): the judgement equals A's, so B keeps y, while both pins get
                    // probability 0.9.
                    if (!string.Equals(newAnnotation.Judgement, oldAnnotation.Judgement))
                    {
                        an.Judgement = this.newAnnotation.Judgement;
                    }
                                       
                    if (newAnnotation.Probability != oldAnnotation.Probability)
                    {
                        an.Probability = this.newAnnotation.Probability;
                    }
                   
                    if (newAnnotation.PinColor != oldAnnotation.PinColor)
                    {
                        an.PinColor = this.newAnnotation.PinColor;
                    }
                   
                    if (!string.Equals(newAnnotation.LastPerson, oldAnnotation.LastPerson))
                    {
                        an.LastPerson = this.newAnnotation.LastPerson;
                    }

                    commandList.Add(new ModifyPinCommand(pin, an));
                }
            }
        }
    }
}
