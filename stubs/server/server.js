// Stand-in for the survey (voting) server the app talks to, for local runs and tests.
// Usage: node server.js [DATAFILE]; port from PORT (default 3000); all state in memory.
const http = require('http'), fs = require('fs'), path = require('path'), crypto = require('crypto');
const faye = require('faye');

const data = JSON.parse(fs.readFileSync(process.argv[2] || path.join(__dirname, 'data.json'), 'utf8'));
const tokens = Object.create(null), surveys = Object.create(null);
let eventId = 0, questionId = 0, surveyId = 0;
for (const u of data.users) {
  for (const e of u.events) e.id = ++eventId;
  for (const q of u.questions) q.id = ++questionId;
}

const bayeux = new faye.NodeAdapter({ mount: '/faye', timeout: 25 });
const publish = (channel, msg) => bayeux.getClient().publish(channel, msg);

const pub = s => ({ id: s.id, type: s.type, name: s.name, duration: s.duration,
  running: s.running, iteration: s.iteration, votes: s.votes });
const eventJson = e => ({ id: e.id, name: e.name, token: e.token, latest_survey: e.latest ? pub(e.latest) : null });

function run(s, duration) {
  clearInterval(s.timer);
  s.duration = duration;
  s.running = true;
  let left = duration;
  s.timer = setInterval(() => {
    left--;
    publish('/s/' + s.id, { type: 'countdown', payload: left, iteration: s.iteration });
    if (left <= 0) stop(s);
  }, 1000);
}

function stop(s) {
  clearInterval(s.timer);
  s.running = false;
}

function create(user, event, type, name, options, duration) {
  const s = { id: ++surveyId, type, name, options, iteration: 1, votes: 0, user, event };
  surveys[s.id] = s;
  event.latest = s;
  run(s, duration);
  return s;
}

function send(res, status, body, type) {
  if (type === undefined && body !== undefined) {
    body = JSON.stringify(body);
    type = 'application/json';
  }
  res.writeHead(status, type ? { 'Content-Type': type } : {});
  res.end(body === undefined ? '' : String(body));
}

function handle(req, res, p) {
  const url = new URL(req.url, 'http://localhost');
  const parts = url.pathname.split('/').filter(Boolean);
  const route = req.method + ' ' + parts.join('/');
  const get = k => p.get(k) ?? url.searchParams.get(k);
  const user = tokens[get('auth_token')];
  const duration = Math.round(parseFloat(get('duration')));

  if (route === 'GET ') return send(res, 200, 'ok', 'text/plain');
  if (route === 'GET socket-url.txt')
    return send(res, 200, 'ws://localhost:' + server.address().port + '/faye', 'text/plain');
  if (route === 'POST api/login') {
    const u = data.users.find(u => u.email === get('email') && u.password === get('password'));
    if (!u) return send(res, 401, { error: 'invalid' });
    const token = crypto.randomBytes(16).toString('hex');
    tokens[token] = u;
    return send(res, 200, { auth_token: token });
  }
  if (route === 'GET api/startsettings') return send(res, 200, data.startsettings);

  if (req.method === 'POST' && parts[0] === 'api' && parts[1] === 'surveys' && parts[3] === 'vote' && parts.length === 4) {
    const s = surveys[parts[2]];
    if (!s) return send(res, 404, { error: 'not found' });
    if (!s.running) return send(res, 409, { error: 'not running' });
    s.votes++;
    publish('/v/' + s.id, { type: 'voters', payload: s.votes, iteration: s.iteration });
    return send(res, 200, pub(s));
  }

  if (!user && (parts[0] === 'api' || parts[0] === 'events')) return send(res, 401, { error: 'unauthorized' });
  const event = parts[0] === 'api' && parts[1] === 'events' || parts[0] === 'events'
    ? user.events.find(e => e.token === parts[parts[0] === 'api' ? 2 : 1]) : undefined;

  if (route === 'GET api/check_token') return send(res, 200, { valid: true });
  if (route === 'GET api/events') return send(res, 200, user.events.map(eventJson));
  if (route === 'GET api/questions')
    return send(res, 200, user.questions.map(q => ({ id: q.id, name: q.title, type: q.type, tags: q.tags, options: q.options })));

  if (req.method === 'GET' && parts[0] === 'api' && parts[1] === 'events' && parts.length === 3)
    return event ? send(res, 200, eventJson(event)) : send(res, 404, { error: 'not found' });

  if (req.method === 'POST' && parts[0] === 'api' && parts[1] === 'events' && parts[3] === 'surveys' && parts.length === 4) {
    if (!event) return send(res, 404, { error: 'not found' });
    if (!(duration > 0)) return send(res, 400, { error: 'duration' });
    if (get('question_id')) {
      const q = user.questions.find(q => String(q.id) === get('question_id'));
      if (!q) return send(res, 404, { error: 'not found' });
      return send(res, 200, pub(create(user, event, q.type, q.title, q.options, duration)));
    }
    const t = data.startsettings.question_types.find(t => t.type === get('type'));
    if (!t) return send(res, 400, { error: 'type' });
    return send(res, 200, pub(create(user, event, t.type, t.name_en, [get('option') ?? ''], duration)));
  }

  if (req.method === 'POST' && parts[0] === 'api' && parts[1] === 'surveys' && parts.length === 4) {
    const s = surveys[parts[2]];
    if (!s || s.user !== user) return send(res, 404, { error: 'not found' });
    if (parts[3] === 'stop') stop(s);
    else if (!(duration > 0)) return send(res, 400, { error: 'duration' });
    else if (parts[3] === 'continue') { s.iteration++; run(s, duration); }
    else if (parts[3] === 'repeat') return send(res, 200, pub(create(user, s.event, s.type, s.name, s.options, duration)));
    else return send(res, 404, { error: 'not found' });
    return send(res, 200, pub(s));
  }

  if (req.method === 'GET' && parts[0] === 'events' && parts[2] === 'surveys' && parts.length === 4) {
    const s = surveys[parts[3]];
    if (!event || !s || s.event !== event) return send(res, 404, 'Not found', 'text/plain');
    const title = `Survey ${s.id} ${s.running ? 'running' : 'stopped'}, ${s.votes} votes`;
    return send(res, 200, `<!DOCTYPE html><html><head><title>${title}</title></head><body><h1>${s.name}</h1><p>${title}</p></body></html>`, 'text/html; charset=utf-8');
  }

  send(res, 404, { error: 'not found' });
}

const server = http.createServer((req, res) => {
  let body = '';
  req.setEncoding('utf8');
  req.on('data', c => body += c);
  req.on('end', () => handle(req, res, new URLSearchParams(body)));
});
bayeux.attach(server);
server.listen(process.env.PORT || 3000, () => console.log('survey server stand-in on port ' + server.address().port));
