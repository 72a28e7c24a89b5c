/*
 * Turns a password into a progress value for a strength meter. Length alone gives up to half of
 * it, until the minimum length is reached. Once the password is long enough, its Zxcvbn score (0
 * to 4) adds a medium bracket, and for scores outside the medium range it also adds a top bracket.
 */
using Zxcvbn;

namespace JalneTia
{
    public class PasswordStrengthProgressCalculator
    {
        private readonly int _passwordMinLength;
        private readonly float _passwordInvalidMaxPercentage;
        private readonly float _validPasswordMediumMinScore;
        private readonly float _validPasswordMediumMaxScore;
        private readonly float _validPasswordTopMaxScore;
        private readonly float _validPasswordPercentageBrackets;

        public PasswordStrengthProgressCalculator(int minPasswordLength)
        {
            _passwordMinLength = minPasswordLength;
            _passwordInvalidMaxPercentage = 0.5f;
            // Score 0 falls below this, so it does not count as medium and also gets the top
            // bracket, which adds nothing.
            _validPasswordMediumMinScore = 0.1f;
            _validPasswordMediumMaxScore = 3f;
            _validPasswordTopMaxScore = 4f;
            _validPasswordPercentageBrackets = 0.25f;
        }

        /// <summary>
        /// Example with a minimum of 8: a 4-character password returns 0.25 without being scored. A
        /// 10-character password scoring 2 gives 0.5 + 2 × 0.25 / 3 ≈ 0.667 and stops at the medium
        /// check.
        /// </summary>
        public float GetPasswordProgress(string password)
        {
            var strengthProgress = CalculateLengthBasedScore(password);

            if (IsPasswordInvalid(password))
            {
                return strengthProgress;
            }

            var passwordEntropy = Zxcvbn.Zxcvbn.MatchPassword(password);
            strengthProgress += CalculateMediumStrengthPercentage(passwordEntropy);

            if (IsPasswordScoreMedium(passwordEntropy))
            {
                return strengthProgress;
            }

            strengthProgress += CalculateTopStrengthPercentage(passwordEntropy);

            return strengthProgress;
        }

        private float CalculateTopStrengthPercentage(Result passwordEntropy)
        {
            return passwordEntropy.Score * _validPasswordPercentageBrackets / _validPasswordTopMaxScore;
        }

        private float CalculateMediumStrengthPercentage(Result passwordEntropy)
        {
            return passwordEntropy.Score * _validPasswordPercentageBrackets / _validPasswordMediumMaxScore;
        }

        private float CalculateLengthBasedScore(string password)
        {
            // Length over the minimum, scaled to 0.5 and capped there; a null password counts as
            // length 0.
            var lengthPortion = _passwordInvalidMaxPercentage * (password?.Length ?? 0) / _passwordMinLength;

            return lengthPortion <= _passwordInvalidMaxPercentage ? lengthPortion : _passwordInvalidMaxPercentage;
        }

        private bool IsPasswordScoreMedium(Result passwordEntropy)
        {
            return passwordEntropy.Score >= _validPasswordMediumMinScore &&
                passwordEntropy.Score <= _validPasswordMediumMaxScore;
        }

        public bool IsPasswordInvalid(string password)
        {
            return string.IsNullOrEmpty(password) || password.Length < _passwordMinLength;
        }
    }
}
