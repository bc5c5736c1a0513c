/*
 * Describes a recording output choice as a display name, a file extension and a RecordingFormat
 * value. AvailableEncoders exposes two shared instances: NONE with an empty extension, and MP4
 * with ".MP4". ToString returns the name, so controls that list objects show it.
 */
namespace BraraVia.Recording
{
    public class EncoderDescriptor
    {
        private string _Name;
        private string _FileType;
        private RecordingFormat _id;

        public EncoderDescriptor(string Name, string FileType, RecordingFormat id)
        {
            this._Name = Name;
            this._FileType = FileType;
            this._id = id;
        }

        public override string ToString()
        {
            return this._Name;
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public string FileType
        {
            get
            {
                return this._FileType;
            }
            set
            {
                this._FileType = value;
            }
        }

        public RecordingFormat id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }
    }

    public class AvailableEncoders
    {
        /// <summary>
        /// readonly fixes only these references; the public setters still change the single object
        /// every caller sees.
        /// </summary>
        public static readonly Recording.EncoderDescriptor NoEncoderDescriptor = new EncoderDescriptor("NONE", "", RecordingFormat.NONE);
        public static readonly Recording.EncoderDescriptor MP4Descriptor = new EncoderDescriptor("MP4", ".MP4", RecordingFormat.MP4);
    }
}
