using System;

namespace MiriNex
{
    /// <summary>
    /// A error structure that can be serialized.
    /// </summary>
    public class ValbetiaErrorStructDetailSerializable
    {
        /// <summary>
        /// Notification type
        /// </summary>
        public int    EI    { get; set; }

        /// <summary>
        /// Code
        /// </summary>
        public byte Code    { get; set; }

        /// <summary>
        /// Target type.
        /// </summary>
        public TargetType TargetType { get; set; }

        /// <summary>
        /// Target.
        /// </summary>
        public int Target    { get; set; }

        /// <summary>
        /// Is it an error recovery?
        /// </summary>
        public bool ErrorRecovery { get; set; }

        /// <summary>
        /// occurrence date and time
        /// </summary>
        public DateTime OccurrenceDateTime { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        public ValbetiaErrorStructDetailSerializable()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="ei">Notification type</param>
        /// <param name="code">Code</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="target">Target.</param>
        /// <param name="errorRecovery">Is it an error recovery?</param>
        /// <param name="occurrenceDateTime">Occurrence date and time</param>
        public ValbetiaErrorStructDetailSerializable(int ei, byte code, TargetType targetType, int target, bool errorRecovery, DateTime occurrenceDateTime)
        {
            // Mirror of the detail type with public setters, so a serializer can fill it through
            // the parameterless constructor.
            this.EI = ei;
            this.Code = code;
            this.TargetType = targetType;
            this.Target = target;
            this.ErrorRecovery = errorRecovery;
            this.OccurrenceDateTime = occurrenceDateTime;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="value">Source error structure.</param>
        public ValbetiaErrorStructDetailSerializable(ValbetiaErrorStructDetail value)
        {
            // Copies every field including the occurrence time, so a round trip keeps the original
            // time instead of taking DateTime.Now; a null value throws.
            this.EI = value.EI;
            this.Code = value.Code;
            this.TargetType = value.TargetType;
            this.Target = value.Target;
            this.ErrorRecovery = value.ErrorRecovery;
            this.OccurrenceDateTime = value.OccurrenceDateTime;
        }

        /// <summary>
        /// Generates a ValbetiaErrorStructDetail instance.
        /// </summary>
        /// <returns>ValbetiaErrorStructDetail form</returns>
        public ValbetiaErrorStructDetail CreateValbetiaErrorStructDetail()
        {
            // Uses the six-argument constructor so the stored time and recovery flag are restored
            // as they were.
            return new ValbetiaErrorStructDetail(
                this.EI, this.Code, this.TargetType, this.Target,
                this.ErrorRecovery, this.OccurrenceDateTime);
        }
    }
}
