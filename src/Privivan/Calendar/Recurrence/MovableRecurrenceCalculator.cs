/*
 * An empty abstract layer shared by the movable calculators, adding nothing to
 * IntervalRecurrenceCalculator.
 */
namespace Privivan.Calendar.Recurrence;
using System;

[Serializable]
public abstract class MovableRecurrenceCalculator : IntervalRecurrenceCalculator { }
