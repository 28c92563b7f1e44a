/*
 * Holds the fixed settings of one spell effect as a plain data object. The constructor copies each
 * of its 27 arguments into a matching private field. Each field is exposed only through a get-only
 * property, so nothing in the class changes a value after construction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


namespace Grand_Class_Melee
{
    public class SpellEffect
    {
        /// <summary>
        /// Backing fields for the properties below; only the constructor assigns them.
        /// </summary>
        private string m_name;
        private string m_tree;
        private string m_textureName;
        /// <summary>
        /// These three sizes are XNA Point values, each a pair of integers X and Y.
        /// </summary>
        private Point m_frameSize;
        private Point m_sheetSize;
        private Point m_introSize;
        private bool m_isLoop;
        private float m_duration;
        private DepthType m_depthType;
        private int m_animationSpeed;
        private bool m_directional;
        private MovementType m_movementType;
        /// <summary>
        /// The spelling Persistant is used in the field, the parameter and the public property, so
        /// callers must write it that way.
        /// </summary>
        private bool m_persistant;
        private string m_outro;
        private bool m_createInFront;
        private string m_outroSound;
        private bool m_benign;
        private Target m_homingTarget;
        private float m_maxSpeed;
        private float m_acceleration;
        private bool m_deflectable;
        private bool m_canBeSlashed;
        private string m_dropType;
        private float m_dropTime;
        private string m_dropSound;
        private bool m_isWeak;
        private bool m_isStrong;

        /// <summary>
        /// Each property returns its field and has no setter, so every reader sees the values the
        /// effect was built with.
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        public string Tree
        {
            get { return m_tree; }
        }

        public string TextureName
        {
            get { return m_textureName; }
        }

        public Point FrameSize
        {
            get { return m_frameSize; }
        }

        public Point SheetSize
        {
            get { return m_sheetSize; }
        }

        public Point IntroSize
        {
            get { return m_introSize; }
        }

        public bool IsLoop
        {
            get { return m_isLoop; }
        }

        /// <summary>
        /// Duration is a float and AnimationSpeed an int; both are stored exactly as passed, with
        /// no range check.
        /// </summary>
        public float Duration
        {
            get { return m_duration; }
        }

        public DepthType DepthType
        {
            get { return m_depthType; }
        }

        public int AnimationSpeed
        {
            get { return m_animationSpeed; }
        }

        public bool Directional
        {
            get { return m_directional; }
        }

        public MovementType MovementType
        {
            get { return m_movementType; }
        }

        public bool Persistant
        {
            get { return m_persistant; }
        }

        public string Outro
        {
            get { return m_outro; }
        }

        public bool CreateInFront
        {
            get { return m_createInFront; }
        }

        public string OutroSound
        {
            get { return m_outroSound; }
        }

        public bool Benign
        {
            get { return m_benign; }
        }

        public Target HomingTarget
        {
            get { return m_homingTarget; }
        }

        public float MaxSpeed
        {
            get { return m_maxSpeed; }
        }

        public float Acceleration
        {
            get { return m_acceleration; }
        }

        public bool Deflectable
        {
            get { return m_deflectable; }
        }

        public bool CanBeSlashed
        {
            get { return m_canBeSlashed; }
        }

        public string DropType
        {
            get { return m_dropType; }
        }

        public float DropTime
        {
            get { return m_dropTime; }
        }

        public string DropSound
        {
            get { return m_dropSound; }
        }

        /// <summary>
        /// IsWeak and IsStrong are separate flags, and nothing here stops both from being true at
        /// once.
        /// </summary>
        public bool IsWeak
        {
            get { return m_isWeak; }
        }

        public bool IsStrong
        {
            get { return m_isStrong; }
        }

        /// <summary>
        /// Arguments are positional and many share a type, such as the long runs of bool and string
        /// values. Swapping two of them still compiles but changes the effect without warning, so
        /// call sites must keep this exact order. The argument _homingtarget feeds m_homingTarget
        /// and so HomingTarget.
        /// </summary>
        public SpellEffect(string _name, string _tree, string _texture, Point _frameSize, Point _sheetSize, Point _introSize,
            bool _isLoop, float _duration, DepthType _depthType, int _animationSpeed, bool _directional,
            MovementType _movementType, bool _persistant, string _outro, bool _createInFront, string _outroSound, bool _benign,
            Target _homingtarget, float _maxSpeed, float _acceleration, bool _deflectable, bool _canBeSlashed, string _dropType,
            float _dropTime, string _dropSound, bool _isWeak, bool _isStrong)
        {
            m_name = _name;
            m_tree = _tree;
            m_textureName = _texture;
            m_frameSize = _frameSize;
            m_sheetSize = _sheetSize;
            m_introSize = _introSize;
            m_isLoop = _isLoop;
            m_duration = _duration;
            m_depthType = _depthType;
            m_animationSpeed = _animationSpeed;
            m_directional = _directional;
            m_movementType = _movementType;
            m_persistant = _persistant;
            m_outro = _outro;
            m_createInFront = _createInFront;
            m_outroSound = _outroSound;
            m_benign = _benign;
            m_homingTarget = _homingtarget;
            m_maxSpeed = _maxSpeed;
            m_acceleration = _acceleration;
            m_deflectable = _deflectable;
            m_canBeSlashed = _canBeSlashed;
            m_dropType = _dropType;
            m_dropTime = _dropTime;
            m_dropSound = _dropSound;
            m_isWeak = _isWeak;
            m_isStrong = _isStrong;
        }
    }
}
