/*
 * Builds a CompoundCommand with one ChangeCytoNameCommand per given pin, in list order, each
 * applying the same judgement and person.
 */
using CytoDetectViewer.core.command;
using CytoDetectViewer.core.model;
using CytoDetectViewer.ui.control;
using System.Collections.Generic;

namespace CytoDetectViewer.ui.viewer
{
    public class ChangeCytoNamesCommand : CompoundCommand
    {
        public ChangeCytoNamesCommand(List<Pin> pins, string newJudgement, string newPerson)
        {
            foreach (Pin pin in pins)
            {
                commandList.Add(new ChangeCytoNameCommand(pin, newJudgement, newPerson));
            }
        }
    }
}
