/*
 * Fills an RDO mail folder with generated test messages. Each message has a unique subject, a body
 * of random quotes, the current user as sender and an optional set of random-byte attachments.
 * Generate splits the requested count across four background threads; each thread creates and
 * saves messages one by one and raises MessageGenerated after each, and Stop makes them quit
 * before their next message. StringBuilders for bodies and byte buffers for attachments come from
 * fixed pools built in the constructor and shared by the threads. Each thread draws from its own
 * Random.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Pooling;
using Redemption;

namespace Priberex.Merced.Outlook.Utilities
{
    class TestEmailGenerator
    {
        /// <summary>
        /// Sizes and counts are treated as inclusive ranges, because every Rnd.Next call adds 1 to
        /// the upper bound. The body pool is built with NumWorkers as its third argument, and each
        /// StringBuilder starts with capacity maxBodySizeBytes and has its Length set to 0 by the
        /// second lambda.
        /// </summary>
        public TestEmailGenerator(int numMsgs,
                                  int minBodySizeBytes, int maxBodySizeBytes,
                                  int numAttachmentSizes,
                                  int minAttachments, int maxAttachments,
                                  int minAttachmentSizeBytes, int maxAttachmentSizeBytes)
        {
            _numMsgs = numMsgs;

            _minBodySizeBytes = minBodySizeBytes;
            _maxBodySizeBytes = maxBodySizeBytes;

            _bodyBuilders = new FixedPool<System.Text.StringBuilder>(() => new System.Text.StringBuilder(maxBodySizeBytes), x =>
            {
                x.Length = 0;
            }, NumWorkers);

            _numAttachmentSizes = numAttachmentSizes;
            if (_numAttachmentSizes > 0)
            {
                // Four buffers are made per requested size. Each buffer's length is drawn when the
                // factory creates it, so attachment lengths come from the pooled buffers' fixed
                // lengths, not from a fresh draw per attachment.
                int buffers = 4 * _numAttachmentSizes;
                _attachmentBuffers = new FixedPool<byte[]>(() => new byte[Rnd.Next(minAttachmentSizeBytes, maxAttachmentSizeBytes + 1)], x => { }, buffers);
            }
            else
                _attachmentBuffers = null;

            _minAttachments = minAttachments;
            _maxAttachments = maxAttachments;
        }

        /// <summary>
        /// Raised once per saved message, on the worker thread that saved it rather than on the
        /// thread that called Generate.
        /// </summary>
        public event Action MessageGenerated;

        private void OnMessageGenerated()
        {
            if (MessageGenerated != null)
                MessageGenerated();
        }

        /// <summary>
        /// Returns as soon as the threads are started, without waiting for them. Worked split for
        /// 10 messages: 10 / 4 = 2 with remainder 2, so worker 0 gets 4 and the others get 2 each
        /// (4+2+2+2 = 10). For 3 messages only worker 0 gets a thread, with all 3.
        /// </summary>
        public void Generate(RDOFolder targetFolder)
        {
            // IsRunning is set before any thread starts so the workers' first check passes.
            // Nothing here clears it when the workers finish; only Stop does.
            IsRunning = true;
            
            const int numWorkers = NumWorkers;
            int numMsgsInFirstWorker = _numMsgs / numWorkers;
            int numMsgsInSecondWorker = _numMsgs % numWorkers;

            for (int i = 0; i < numWorkers; i++)
            {
                // numMsgs is declared inside the loop body, so each lambda captures its own copy
                // rather than the last value.
                int numMsgs = (i == 0) ? numMsgsInFirstWorker + numMsgsInSecondWorker : numMsgsInFirstWorker;
                if (numMsgs > 0)
                {
                    Thread newThread = new Thread(() =>
                    {
                        Generate(targetFolder, numMsgs);
                    });
                    newThread.Start();
                }
            }
        }

        /// <summary>
        /// Checks IsRunning before each message, so Stop lets the message in progress finish and be
        /// saved before the worker exits.
        /// </summary>
        public void Generate(RDOFolder targetFolder, int numMsgs)
        {
            for (int i = 0; i < numMsgs; i++)
            {
                if (!IsRunning)
                    return;

                GenerateNextEmail(targetFolder);
                OnMessageGenerated();
            }
        }

        public bool IsRunning { get; private set; }

        public void Stop()
        {
            IsRunning = false;
        }

        private void GenerateNextEmail(RDOFolder targetFolder)
        {
            // The properties are set on the new item, and nothing is persisted until Save below,
            // after the attachments are added.
            RDOMail newMail = (RDOMail)targetFolder.Items.Add("IPM.Note");
            newMail.Sent = true;
            newMail.Subject = GenerateSubject();
            newMail.Body = GenerateBody();
            newMail.UnRead = true;
            newMail.SentOn = GenerateSentDate();
            newMail.ReceivedTime = GenerateReceivedDate();
            newMail.Sender = GenerateSender();
            newMail.SentOnBehalfOf = GenerateSentOnBehalfOf(newMail.Sender);

            if (_maxAttachments > 0)
            {
                // The attachment count is drawn from _minAttachments to _maxAttachments inclusive,
                // so 1 and 3 give 1, 2 or 3. The loop index is passed as the attachment position.
                int numAttachments = Rnd.Next(_minAttachments, _maxAttachments + 1);
                for (int i = 0; i < numAttachments; i++)
                    GenerateAndAddAttachment(newMail.Attachments, i);
            }

            newMail.Save();
        }

        private void GenerateAndAddAttachment(RDOAttachments attachments, int position)
        {
            // Every byte of the pooled buffer is overwritten with random data, so the attachment's
            // length equals that buffer's fixed length.
            using (IPooled<byte[]> pooledBuffer = _attachmentBuffers.Dispense())
            {
                Rnd.NextBytes(pooledBuffer.Value);

                byte[] buffer = pooledBuffer.Value;
                // A new GUID gives each attachment a distinct .bin name, which is set both in Add
                // and on FileName.
                string filename = Guid.NewGuid().ToString() + ".bin";

                const int olAttachByContent = 1; // attach, but don't keep a link to the original file (creates a copy)
                RDOAttachment attachment = (RDOAttachment)attachments.Add(
                    buffer, olAttachByContent, position, filename);
                attachment.FileName = filename;
            }
        }

        private RDOAddressEntry GenerateSentOnBehalfOf(RDOAddressEntry senderEntry)
        {
            // Returns the sender itself, so the message shows the current user sending on their
            // own behalf.
            return senderEntry; // sent as their own proxy
        }

        private RDOAddressEntry GenerateSender()
        {
            RDOAddressEntry addressEntry = OutlookUtilities.CurrentUser;
            return addressEntry;
        }

        /// <summary>
        /// The sent and received dates are both the current local time, so they are nearly
        /// identical.
        /// </summary>
        private DateTime GenerateReceivedDate()
        {
            return DateTime.Now;
        }

        private DateTime GenerateSentDate()
        {
            return DateTime.Now;
        }

        private string GenerateBody()
        {
            using (IPooled<System.Text.StringBuilder> wrapper = _bodyBuilders.Dispense())
            {
                System.Text.StringBuilder builder = wrapper.Value;

                // The target size is compared with builder.Length, which counts characters, not
                // bytes.
                int desiredBodySizeBytes = Rnd.Next(_minBodySizeBytes, _maxBodySizeBytes + 1);

                // Both lines clear the builder, which the pool's reset lambda also does, so a
                // reused builder starts empty.
                builder.Remove(0, builder.Length);
                builder.Length = 0;

                builder.AppendLine("Dear so and so,");
                builder.AppendLine();

                string quoteTag = null;
                int randomIndex = 0;
                // Whole quotes are appended until the length reaches the target, so the body
                // usually overshoots it by up to one quote plus blank lines. A target no longer
                // than the greeting gives a greeting-only body.
                while (builder.Length < desiredBodySizeBytes)
                {
                    randomIndex = Rnd.Next(0, __quotes.Length);

                    KeyValuePair<string, string> quote = __quotes[randomIndex];
                    // Each quote is written as its text, a newline, then a tab, a dash and the
                    // attributed name, followed by a blank line.
                    quoteTag = string.Format("{0}\n\t- {1}", quote.Key, quote.Value);

                    builder.AppendLine(quoteTag);

                    builder.AppendLine();
                }

                // ToString copies the text out before the builder goes back to the pool.
                return builder.ToString();
            }
        }

        private string GenerateSubject()
        {
            // A new GUID makes every subject unique.
            return string.Format("Test message subject {0}", Guid.NewGuid().ToString());
        }

        /// <summary>
        /// ThreadStatic gives each worker its own Random, since Random instances are not safe to
        /// share across threads. The field is left unassigned and created lazily in Rnd, because an
        /// inline initialiser would run on only one thread.
        /// </summary>
        [ThreadStatic]
        private static Random __rnd;

        private static Random Rnd
        {
            get
            {
                if (__rnd == null)
                {
                    // Each thread pauses one second on its first use of Rnd before creating its
                    // Random, which also delays that thread's first message.
                    Thread.Sleep(1000);
                    __rnd = new Random();
                }
                return __rnd;
            }
        }

        /// <summary>
        /// Body text source: each entry pairs a quote (Key) with its attribution (Value), and
        /// GenerateBody picks entries by random index.
        /// </summary>
        private static readonly KeyValuePair<string, string>[] __quotes = new KeyValuePair<string, string>[]
        {
            new KeyValuePair<string, string>("There's no half-singing in the shower, you're either a rock star or an opera diva.", "Josh Groban"),
            new KeyValuePair<string, string>("I know that you believe you understand what you think I said, but I'm not sure you realize that what you heard is not what I meant.", "Robert McCloskey"),
            new KeyValuePair<string, string>("I just broke up with someone and the last thing she said to me was \"You'll never find anyone like me again!\" I'm thinking, \"I should hope not! If I don't want you, why would I want someone like you.\"", "Unknown"),
            new KeyValuePair<string, string>("I am so clever that sometimes I don't understand a single word of what I am saying.", "Oscar Wilde"),
            new KeyValuePair<string, string>("I can stand brute force, but brute reason is quite unbearable. There is something unfair about its use. It is hitting below the intellect.", "Oscar Wilde"),
            new KeyValuePair<string, string>("Love is like a booger. You keep picking at it until you get it, then wonder what to do with it.", "Unknown"),
            new KeyValuePair<string, string>("Dogs have Owners, Cats have Staff.", "Unknown"),
            new KeyValuePair<string, string>("I put all my genius into my life; I put only my talent into my works.", "Oscar Wilde"),
            new KeyValuePair<string, string>("It is better to be beautiful than to be good, but it is better to be good than to be ugly.", "Oscar Wilde"),
            new KeyValuePair<string, string>("I have met a lot of hardboiled eggs in my time, but you're twenty minutes.", "Oscar Wilde"),
            new KeyValuePair<string, string>("A banker is a fellow who lends you his umbrella when the sun is shining and wants it back the minute it begins to rain.", "Mark Twain"),
            new KeyValuePair<string, string>("A computer once beat me at chess, but it was no match for me at kick boxing.", "Emo Philips"),
            new KeyValuePair<string, string>("A fast word about oral contraception. I asked a girl to go to bed with me and she said 'no'.", "Woody Allen"),
            new KeyValuePair<string, string>("A good sermon should be like a woman's skirt: short enough to rouse the interest, but long enough to cover the essentials.", "Ronald Knox"),
            new KeyValuePair<string, string>("A hard man is good to find.", "Mae West"),
            new KeyValuePair<string, string>("A man can be short and dumpy and getting bald but if he has fire, women will like him.", "Mae West"),
            new KeyValuePair<string, string>("A man in love is incomplete until he has married. Then he's finished.", "Zsa Zsa Gabor"),
            new KeyValuePair<string, string>("A man in the house is worth two in the street.", "Mae West"),
            new KeyValuePair<string, string>("A man's only as old as the woman he feels.", "Groucho Marx"),
            new KeyValuePair<string, string>("A verbal contract isn't worth the paper it is written on.", "Sam Goldwyn"),
            new KeyValuePair<string, string>("A woman drove me to drink, and I never even had the courtesy to thank her.", "W.C. Fields"),
            new KeyValuePair<string, string>("A woman is only a woman, but a good cigar is a smoke.", "Rudyard Kipling"),
            new KeyValuePair<string, string>("Accept that some days you are the pigeon, and some days you are the statue.", "Dilbert"),
            new KeyValuePair<string, string>("Acting is all about honesty. If you can fake that, you've got it made.", "George Burns"),
            new KeyValuePair<string, string>("Ah, beer, my one weakness. My achilles heel, if you will.", "Homer Simpson"),
            new KeyValuePair<string, string>("Ah, good ol' trustworthy beer. My love for you will never die.", "Homer Simpson"),
            new KeyValuePair<string, string>("All animals are equal but some are more equal than others.", "George Orwell"),
            new KeyValuePair<string, string>("All the things I really like are either immoral, illegal or fattening.", "Alexander Woollcott"),
            new KeyValuePair<string, string>("All women become like their mothers. That is their tragedy. No man does. That's his.", "Oscar Wilde "),
            new KeyValuePair<string, string>("All you need in this life is ignorance and confidence, and then success is sure.", "Mark Twain "),
            new KeyValuePair<string, string>("Although prepared for martyrdom, I preferred that it be postponed.", "Winston Churchill"),
            new KeyValuePair<string, string>("Always do right - this will gratify some and astonish the rest.", "Mark Twain"),
            new KeyValuePair<string, string>("Always forgive your enemies. Nothing annoys them so much.", "Oscar Wilde"),
            new KeyValuePair<string, string>("An orgasm a day keeps the doctor away.", "Mae West"),
            new KeyValuePair<string, string>("Another good thing about being poor is that when you are seventy your children will not have declared you legally insane in order to gain control of your estate.", "Woody Allen"),
            new KeyValuePair<string, string>("Another such victory, and we are undone.", "Pyrrhus"),
            new KeyValuePair<string, string>("Anyone who says he can see through women is missing a lot.", "Groucho Marx"),
            new KeyValuePair<string, string>("Anything worth doing is worth doing slowly.", "Mae West"),
            new KeyValuePair<string, string>("As the poet said, \"Only God can make a tree\" - probably because it's so hard to figure out how to get the bark on.", "Woody Allen"),
            new KeyValuePair<string, string>("Ask me no questions, and I'll tell you no lies.", "Oliver Goldsmith"),
            new KeyValuePair<string, string>("Avoid employing unlucky people. Throw half of the pile of CVs in the bin without reading them.", "David Brent"),
            new KeyValuePair<string, string>("Bart, stop pestering Satan!", "Marge Simpson"),
            new KeyValuePair<string, string>("Bart, with $10,000, we'd be millionaires! We could buy all kinds of useful things like...love!", "Homer Simpson"),
            new KeyValuePair<string, string>("Basically my wife was immature. I'd be in my bath and she'd come in and sink my boats.", "Woody Allen"),
            new KeyValuePair<string, string>("Be careful about reading health books. You may die of a misprint.", "Mark Twain"),
            new KeyValuePair<string, string>("Beer is living proof that God loves us and wants us to be happy.", "Benjamin Franklin"),
            new KeyValuePair<string, string>("Between two evils, I always pick the one I never tried before.", "Mae West"),
            new KeyValuePair<string, string>("Biologically speaking, if something bites you, it is more likely to be female.", "Desmond Morris"),
            new KeyValuePair<string, string>("But a lifetime of happiness! No man alive could bear it: it would be hell on earth.", "George Bernard Shaw"),
            new KeyValuePair<string, string>("By all means marry; if you get a good wife, you'll be happy; if you get a bad one, you'll become a philosopher.", "Socrates"),
        };

        #region Fields

        private readonly int _numMsgs;

        /// <summary>
        /// Also sizes the body-builder pool, one builder per worker thread.
        /// </summary>
        private const int NumWorkers = 4;

        private readonly int _minBodySizeBytes;
        private readonly int _maxBodySizeBytes;

        private readonly FixedPool<System.Text.StringBuilder> _bodyBuilders;

        /// <summary>
        /// Only read in the constructor, to decide whether an attachment pool is created.
        /// </summary>
        private readonly int _numAttachmentSizes;

        private readonly int _minAttachments;
        private readonly int _maxAttachments;

        /// <summary>
        /// Null when no attachment sizes were requested.
        /// </summary>
        private readonly FixedPool<byte[]> _attachmentBuffers;

        #endregion
    }
}
